/*
 * Relays engine search output into an analysis cache. OnInfo keeps the latest node count and speed
 * in fields. Each later OnLine copies them, together with the line's depth, score and moves, into
 * a record. That record is added under the current position's FEN, MultiPV setting and engine
 * name. OnBestMove then flushes the cache once the search ends.
 */
using ChessFrameWork;
using Microsoft.Extensions.Logging;

namespace AnalysisCluster.Shared.AnalysisCache;

public class AnalysisCacheEngineListener : ChessEngineListener
{
    private readonly IAnalysisCache analysisCache;
    private readonly ILogger<AnalysisCacheEngineListener> logger;
    /// <summary>
    /// Written by OnInfo and read by the next OnLine, so a line carries whatever counts the engine
    /// reported last; both stay 0 until the first OnInfo arrives.
    /// </summary>
    private long nodes;
    private int nodesPerSecond;

    public AnalysisCacheEngineListener(IAnalysisCache analysisCache, ILogger<AnalysisCacheEngineListener> logger)
    {
        this.analysisCache = analysisCache;
        this.logger = logger;
    }

    public override void OnInfo(IChessEngine _sender, int _depth, int _seldepth, long _nodes, int _nps)
    {
        nodes = _nodes;
        nodesPerSecond = _nps;
    }

    public override async void OnLine(IChessEngine _sender, int _depth, int _seldepth, LineEvalType _evalType, bool _bMateIn, int _eval, int _num, LWMove[] _arrMvs, int _cntMvs)
    {
        // A position with no legal move (mate or stalemate) adds nothing to the cache.
        if (!_sender.CurrentPosition.HasLegalMove())
        {
            return;
        }

        // The range copies only the first _cntMvs moves, so unused slots past the end of the
        // engine's move buffer are left out of the PV.
        EngineSearchInfo lineInfo = new EngineSearchInfo()
        {
            Depth = _depth,
            SelDepth = _seldepth,
            EvalType = _evalType,
            Eval = _eval,
            PV = _arrMvs[.._cntMvs],
            MultiPV = _num,
            Nodes = nodes,
            NPS = nodesPerSecond,
            MilliSeconds = _sender.CalculatingMilliseconds
        };

        try
        {
            await analysisCache.AddAnalysis(_sender.CurrentPosition.GetFENString(), UCIUtil.GetMultiPV(_sender), lineInfo, _sender.Name);
        }
        catch (Exception ex)
        {
            logger.LogError(3004, ex, "Failed to add line");
        }
    }

    /// <summary>
    /// async void: an exception from FlushAll is caught and logged here because it cannot reach the caller.
    /// </summary>
    public override async void OnBestMove(IChessEngine _sender, LWMove _mvBest, LWMove _mvPonder)
    {
        try
        {
            await analysisCache.FlushAll();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Failed to flush analysis cache");
        }
    }
}
