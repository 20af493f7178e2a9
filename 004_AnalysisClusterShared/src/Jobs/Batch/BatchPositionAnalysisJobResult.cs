/*
 * Carries a batch position's analysis back: the latest line in LineInfo and, in the final result,
 * all lines in AllLines, plus the batch id, position index, engine name and cost. Progress results
 * leave AllLines as an empty list.
 */
using System;
using System.Collections.Generic;
using ChessFrameWork;

namespace AnalysisCluster.Shared.Jobs.Batch
{
  public class BatchPositionAnalysisJobResult : JobResult
  {
    public const string Name = "BatchPositionResult";
    public override string ResultName => Name;
    public string FEN { get; set; } = "";
    public EngineSearchInfo LineInfo { get; set; } = new();
    public List<EngineSearchInfo> AllLines { get; set; } = new();
    public int MultiPVS { get; set; }
    public string EngineName { get; set; } = string.Empty;
    public Guid BatchId { get; set; }
    public int PositionIndex { get; set; }
    public decimal ActualCost { get; set; }
  }
}
