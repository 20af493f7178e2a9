/*
 * Shared base for engine-analysis results, holding the position FEN, MultiPV count, engine name
 * and one line of search information.
 */
using ChessFrameWork;

namespace AnalysisCluster.Shared.Jobs;

public abstract class AnalysisJobResult : JobResult, IPositionAnalysisResult
{

    public int MultiPVS { get; set; }
    public string FEN { get; set; } = "";

    public EngineSearchInfo LineInfo { get; set; } = new EngineSearchInfo();

    public string EngineName { get; set; } = string.Empty;


    protected AnalysisJobResult()
    { }
}
