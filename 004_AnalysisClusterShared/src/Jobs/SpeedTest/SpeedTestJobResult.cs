/*
 * Speed test result reporting how many test positions were analyzed.
 */
namespace AnalysisCluster.Shared.Jobs.SpeedTest;

public class SpeedTestJobResult : JobResult
{
    public override string ResultName => "SpeedTestResult";

    public int PositionsAnalyzed { get; set; }
}
