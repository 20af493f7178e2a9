/*
 * Runs a bounded engine search on one FEN for a PositionAnalysisJob, using one injected engine
 * reused across jobs. Handle attaches a new Listener and starts the search, then returns; the
 * Listener posts every line as progress and, on best move, posts the last line as the final result
 * and detaches. UpdateJob and Stop halt the engine.
 */
using ChessFrameWork;

namespace AnalysisCluster.Shared.Jobs.Position;

public class PositionAnalysisJobHandler : GenericJobHandler<PositionAnalysisJob, PositionAnalysisJobResult>
{
    private readonly IChessEngine engine;
    /// <summary>
    /// Replaced on every Handle call; each listener removes itself from the engine on best move.
    /// </summary>
    private Listener listener;
    public PositionAnalysisJobHandler(IChessEngine chessEngine)
    {
        this.engine = chessEngine;       
    }

    public override async Task Handle(PositionAnalysisJob job, IJobResultPostBack<PositionAnalysisJobResult> postBack)
    {
        GoCmd goCmd = CreateGoCmd(job);
        listener = new Listener(job, postBack);
        engine.SetMultiPV(job.MultiPV);
        engine.AddListener(listener);

        engine.Go(new ChessPosition(job.FEN), goCmd);
    }

    private GoCmd CreateGoCmd(PositionAnalysisJob job)
    {
        // Depth and MoveTime are copied as given, so a job leaving either at 0 passes 0 to the
        // engine.
        return new GoCmd()
        {
            Depth = job.Depth,
            Infinite = false,
            MoveTime = job.MoveTimeMS,
        };
    }

    public override async Task UpdateJob(PositionAnalysisJob job)
    {
        // A deleted or finished job stops the search; any other update is ignored.
        if (job.IsDeleted || job.IsFinished)
        {
            engine.Stop();
        }
    }

    public override async Task Stop()
    {
        engine.Stop();
    }

    private class Listener : ChessEngineListener
    {
        private readonly IJobResultPostBack<PositionAnalysisJobResult> postBack;
        private readonly PositionAnalysisJob job;
        private EngineSearchInfo lastLineInfo = new EngineSearchInfo();

        public Listener(PositionAnalysisJob analysisJob, IJobResultPostBack<PositionAnalysisJobResult> resultPostBack)
        {
            job = analysisJob;
            postBack = resultPostBack;
        }


        public override async void OnLine(IChessEngine sender, int depth, int seldepth, LineEvalType evalType, bool bMateIn, int eval, int num, LWMove[] arrMvs, int cntMvs)
        {
            // Only the latest line is kept, whatever its MultiPV index; Nodes, NPS and time are
            // not filled in here, unlike the infinite handler.
            lastLineInfo = new EngineSearchInfo()
            {
                Depth = depth,
                Eval = eval,
                EvalType = evalType,
                PV = arrMvs[..cntMvs],
                SelDepth = seldepth,
                MultiPV = num,
                FEN = job.FEN,
            };
            // EngineName is left at its default on these results.
            var progress = new PositionAnalysisJobResult()
            {
                LineInfo = lastLineInfo,
                FEN = job.FEN,
                MultiPVS = job.MultiPV,
            };
                 
            await postBack.PostProgress(progress);
        }

        public override async void OnBestMove(IChessEngine sender, LWMove mvBest, LWMove mvPonder)
        {
            var result = new PositionAnalysisJobResult()
            {
                LineInfo = lastLineInfo,
                FEN = job.FEN,
                MultiPVS = job.MultiPV,
            };
            await postBack.PostResult(result);

            sender.RemoveListener(this);
        }
    }
}
