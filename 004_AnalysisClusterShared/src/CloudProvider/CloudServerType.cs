namespace AnalysisCluster.Shared.CloudProvider
{
    /// <summary>
    /// A server type a cloud provider offers.
    /// </summary>
    public class CloudServerType
    {
        public string Name { get; set; } = string.Empty;

        public int Cores { get; set; }

        public CpuArchitecture Architecture { get; set; } = CpuArchitecture.X64;

        public decimal PricePerHour { get; set; }
    }
}
