/*
 * Request for bounded analysis of one FEN, limited by depth and move time, defaulting to one line.
 */
namespace AnalysisCluster.Shared.Jobs.Position;

public class PositionAnalysisJob : AAnalysisJob
{
    public const string JobName = "Position";

    public override string Name => JobName;

    public string FEN { get; set; } = "";
    public int MultiPV { get; set; } = 1;
    public int Depth { get; set; }
    public int MoveTimeMS { get; set; }
}
