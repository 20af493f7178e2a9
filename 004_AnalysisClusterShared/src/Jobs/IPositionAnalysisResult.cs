/*
 * Position analysis data: FEN, search line, multiPV count and engine name.
 */
using ChessFrameWork;

namespace AnalysisCluster.Shared.Jobs
{
    public interface IPositionAnalysisResult
    {
        string FEN { get; }
        EngineSearchInfo LineInfo { get; }
        int MultiPVS { get; set; }
        string EngineName { get; set; }
    }
}
