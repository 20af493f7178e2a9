/*
 * Describes one position of a batch: its FEN, the engine and MultiPV to use, and depth or
 * move-time limits, tagged with the batch id and the position's index.
 */
using ChessFrameWork;
using System;

namespace AnalysisCluster.Shared.Jobs.Batch
{
  public class BatchPositionAnalysisJob : AAnalysisJob
  {
    public override string Name => JobName;
    public const string JobName = "BatchPosition";

    public string FEN { get; set; } = "";
    public int MultiPV { get; set; } = 1;
    public string EngineName { get; set; } = "";
    public Guid BatchId { get; set; }
    public int PositionIndex { get; set; }
    public int Depth { get; set; }
    public int MoveTimeMS { get; set; }
  }
}
