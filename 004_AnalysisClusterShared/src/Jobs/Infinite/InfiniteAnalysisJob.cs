/*
 * Request for open-ended engine analysis of one FEN, defaulting to two principal variations.
 */
namespace AnalysisCluster.Shared.Jobs.Infinite;

public class InfiniteAnalysisJob : AAnalysisJob
{
    public const string JobName = "Infinite";

    public override string Name => JobName;

    public string FEN { get; set; } = "";
    public int MultiPV { get; set; } = 2;
    public string EngineName { get; set; } = "";
}
