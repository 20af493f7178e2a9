namespace AnalysisCluster.Shared.Database.Scaler.DBO
{
    using AnalysisCluster.Shared.Config;

    /// <summary>
    /// The persisted scaler config that IScalerConfigService loads and saves.
    /// </summary>
    public class ScalerConfig : IScalerConfig
    {
        public int MaxSlaves { get; set; }

        public string SlaveVersion { get; set; } = string.Empty;

        public bool Stopped { get; set; }
    }
}
