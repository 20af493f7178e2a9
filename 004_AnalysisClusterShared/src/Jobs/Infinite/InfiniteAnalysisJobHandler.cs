/*
 * Runs open-ended engine analysis for an InfiniteAnalysisJob and posts each engine line as an
 * InfiniteJobResult progress update. Handle creates the engine and a private Listener, starts
 * infinite search and arms a repeating timer; on each tick the job is reloaded from the registry
 * and ShouldContinue decides whether users, deletion and elapsed time still allow the search.
 * UpdateJob applies the same rule at once when the job changes. The Listener can also stop the
 * search on its own depth and bMateIn conditions, and posts one final result on best move or
 * engine crash.
 */
using AnalysisCluster.Shared.JobRegistry;
using AnalysisCluster.Shared.Jobs.Position;
using ChessFrameWork;
using Microsoft.Extensions.Logging;
using System.Timers;
using Timer = System.Timers.Timer;

namespace AnalysisCluster.Shared.Jobs.Infinite;

public class InfiniteAnalysisJobHandler : GenericJobHandler<InfiniteAnalysisJob, InfiniteJobResult>
{
    /// <summary>
    /// 300000 ms, so the continue check runs every five minutes and a time limit in ShouldContinue
    /// takes effect at the first tick after it passes, up to five minutes late unless UpdateJob
    /// runs first.
    /// </summary>
    private static double msInterval = 1000 * 60 * 5;

    private readonly IChessEngineFactory engineFactory;
    private readonly IJobRegistry jobRegistry;
    private readonly ILogger<InfiniteAnalysisJobHandler> logger;
    private readonly Timer timer;
    private Listener? listener;
    private Guid jobId;
    private DateTime started;
    private IChessEngine? engine;

    public InfiniteAnalysisJobHandler(IChessEngineFactory engineFactory, IJobRegistry jobRegistry, ILogger<InfiniteAnalysisJobHandler> logger)
    {
        this.engineFactory = engineFactory;
        this.jobRegistry = jobRegistry;
        this.logger = logger;
        timer = new Timer(InfiniteAnalysisJobHandler.msInterval);
        jobId = Guid.Empty;
        started = DateTime.UtcNow;
    }

    public override async Task Handle(InfiniteAnalysisJob job, IJobResultPostBack<InfiniteJobResult> postBack)
    {
        engine = engineFactory.CreateEngine(job.EngineName);
        started = DateTime.UtcNow;
        jobId = job.JobId;
        timer.Elapsed += CheckContinue;
        listener = new Listener(job, postBack, engine, logger);
        engine.AddListener(listener);
        engine.SetMultiPV(job.MultiPV);
        _ = engine.Meta;

        ChessPosition position = new ChessPosition(job.FEN);
        // With no legal move, a final result with the default LineInfo is posted and Handle
        // returns before the timer starts, so no continue checks run for this job.
        if(position.HasLegalMove() == false)
        {
            InfiniteJobResult result = new InfiniteJobResult() { EngineName = engine.Name, FEN = job.FEN };
            await postBack.PostResult(result);
            return;
        }

        engine.GoInfinite(position);

        timer.Start();
    }

    public override async Task UpdateJob(InfiniteAnalysisJob job)
    {
        if (listener is not null)
        {
            // True stops the engine at once; false only clears the flag and does not restart a
            // search that has already stopped.
            listener.SetStopped(!ShouldContinue(job));
        }
    }

    public override void DisposeImpl()
    {
        timer.Dispose();
    }

    public override async Task Stop()
    {
        if (listener is not null)
        {
            // ForceStop does not call engine.Stop; it only suppresses the final result that a
            // later best move or crash would post.
            listener.ForceStop();
        }
    }

    private async void CheckContinue(object sender, ElapsedEventArgs e)
    {
        try
        {
            // A job missing from the registry, or of another type, becomes null, and
            // ShouldContinue then stops the search.
            InfiniteAnalysisJob? job = await jobRegistry.GetJob(jobId) as InfiniteAnalysisJob;
            if (listener is not null)
            {
                listener.SetStopped(!ShouldContinue(job));
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Continue check failed for job {jobId}", jobId);
        }
    }

    private bool ShouldContinue(InfiniteAnalysisJob? job)
    {
        if (job is null)//Job has been deleted   
        {
            return false;
        }

        if (job.IsDeleted)
        {
            return false;
        }

        // if there are no users for the analysis, stop it
        if (job.Users <= 0 && job.PremiumUsers <= 0)
        {
            return false;
        }

        // The checks run in this order, so the four-hour cap applies even with premium users: a
        // premium job at 3h59 continues and at 4h01 stops, while a job with only standard users
        // stops at, say, 31 minutes.
        TimeSpan timeSpan = DateTime.UtcNow - started;
        if (timeSpan > TimeSpan.FromHours(4)) //Never keep one job for more than 4 hours
        {
            return false;
        }

        // this is to protect servers from infinite standard users
        // who might keep the web site open for ever
        if (job.PremiumUsers > 0)
        {
            return true;
        }

        if (timeSpan > TimeSpan.FromMinutes(30))
        {
            return false;
        }

        return true;
    }



    private class Listener : ChessEngineListener
    {
        private readonly IJobResultPostBack<InfiniteJobResult> postBack;
        private readonly InfiniteAnalysisJob job;
        private readonly IChessEngine engine;
        private readonly ILogger logger;
        /// <summary>
        /// OnLine only ever sets stopped through the |= updates, so once set every later line calls
        /// Stop again; SetStopped can clear it, and forceStopped only gates the final post.
        /// </summary>
        private bool stopped;
        private bool forceStopped;
        private long nodes;
        private int nodesPerSecond;
        /// <summary>
        /// Holds only the most recent line of any MultiPV index, and becomes the final result's
        /// LineInfo.
        /// </summary>
        private EngineSearchInfo currentSearchInfo;

        public Listener(InfiniteAnalysisJob analysisJob, IJobResultPostBack<InfiniteJobResult> jobResultPostBack, IChessEngine chessEngine, ILogger log)
        {
            job = analysisJob;
            postBack = jobResultPostBack;
            engine = chessEngine;
            logger = log;
            currentSearchInfo = new EngineSearchInfo();
        }

        public void SetStopped(bool stop)
        {
            stopped = stop;
            if (stop)
            {
                engine.Stop();
            }
        }

        public void Stop()
        {
            SetStopped(true);
        }

        public void ForceStop()
        {
            forceStopped = true;
        }

        public override void OnInfo(IChessEngine _sender, int _depth, int _seldepth, long _nodes, int _nps)
        {
            nodes = _nodes;
            nodesPerSecond = _nps;
        }

        public override void OnLine(IChessEngine sender, int depth, int seldepth, LineEvalType evalType, bool bMateIn, int eval, int _num, LWMove[] arrMvs, int cntMvs)
        {
            // PV copies only the first cntMvs moves of the engine's array through the range
            // operator; Nodes and NPS come from the latest OnInfo call.
            EngineSearchInfo lineInfo = new EngineSearchInfo()
            {
                Depth = depth,
                SelDepth = seldepth,
                EvalType = evalType,
                Eval = eval,
                PV = arrMvs[..cntMvs],
                MultiPV = _num,
                Nodes = nodes,
                NPS = nodesPerSecond,
                MilliSeconds = sender.CalculatingMilliseconds,
                FEN = job.FEN
            };
            currentSearchInfo = lineInfo;

            InfiniteJobResult progress = new InfiniteJobResult()
            {
                LineInfo=lineInfo,
                FEN = job.FEN,
                MultiPVS = job.MultiPV,
                EngineName = sender.Name,
            };

            // With eval 29995, delta is 5, so a bMateIn line stops once depth exceeds 10; delta <=
            // 2 needs an absolute eval of 29998 or more.
            int delta = 30000 - Math.Abs(eval);
            // Posted without awaiting, so OnLine does not wait for delivery and a failed post is
            // not observed here.
            _ = postBack.PostProgress(progress);

            stopped |= bMateIn && depth > seldepth + 6;
            stopped |= depth > 200;
            stopped |= (bMateIn && depth > delta * 2);
            stopped |= (bMateIn && delta <= 2);

            if (stopped)
            {
                sender.Stop();
            }
        }

        public override void OnBestMove(IChessEngine sender, LWMove _mvBest, LWMove _mvPonder)
        {
            if (sender.Calculating)
            {
                sender.Stop();
            }

            PostResult(sender);
        }

        public override void OnErrorAtLoop(IChessEngine sender)
        {
            // Logged as a warning with event id 1012; a crash still posts a final result carrying
            // the last line seen.
            logger.LogWarning(1012, "Engine {engineName} crashed during job {jobId} for FEN {fen}", sender.Name, job.JobId, job.FEN);
            PostResult(sender);
        }

        private void PostResult(IChessEngine sender)
        {
            InfiniteJobResult result = new InfiniteJobResult()
            {
                LineInfo = currentSearchInfo,
                FEN = job.FEN,
                MultiPVS = job.MultiPV,
                EngineName = sender.Name,
            };

            if (!forceStopped)
            {
                _ = postBack.PostResult(result);
            }

            sender.RemoveListener(this);
        }
    }
}
