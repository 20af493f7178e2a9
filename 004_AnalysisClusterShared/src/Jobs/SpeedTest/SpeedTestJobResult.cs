namespace AnalysisCluster.Shared.Jobs.SpeedTest;

public class SpeedTestJobResult : JobResult
{
    public int PositionsAnalyzed { get; set; }
}
