/*
 * Asks a worker to measure one engine's search speed for a named machine type.
 */
namespace AnalysisCluster.Shared.Jobs.MachineSpeed
{
    public class MachineSpeedJob : AAnalysisJob
    {
        public override string Name => "MachineSpeed";

        public string MachineType { get; set; } = string.Empty;

        public string EngineName { get; set; } = string.Empty;
    }
}
