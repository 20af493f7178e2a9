/*
 * Runs the fixed speed-test benchmark: one engine searches each test position in turn for a fixed
 * move time, and the handler posts how many searches completed. AnalyzePosition turns one search
 * into a Task by completing a TaskCompletionSource from the listener's best move, then detaching
 * the listener.
 */
using ChessFrameWork;
using Microsoft.Extensions.Logging;

namespace AnalysisCluster.Shared.Jobs.SpeedTest
{
    public class SpeedTestJobHandler : GenericJobHandler<SpeedTestJob, SpeedTestJobResult>
    {
        private readonly IChessEngineFactory chessEngineFactory;
        private readonly ILogger<SpeedTestJobHandler> logger;

        public SpeedTestJobHandler(IChessEngineFactory chessEngineFactory, ILogger<SpeedTestJobHandler> logger)
        {
            this.chessEngineFactory = chessEngineFactory;
            this.logger = logger;
        }

        public override async Task Handle(SpeedTestJob job, IJobResultPostBack<SpeedTestJobResult> jobResultPostBack)
        {
            var engine = this.chessEngineFactory.CreateEngine(job.EngineName);
            // Counts only positions whose analysis finished without throwing; failures are logged
            // and the loop moves on.
            int positionsAnalyzed = 0;

            engine.SetMultiPV(1);
            foreach(var fen in SpeedTestJob.TestPositions)
            {
                try
                {
                    // Awaiting each search before the next keeps only one search on the engine at
                    // a time.
                    await AnalyzePosition(engine, fen);
                    positionsAnalyzed++;
                }
                catch (Exception ex)
                {
                    logger.LogError(2001, ex, "Error analyzing position {FEN} for speed test job {JobId}", fen, job.JobId);
                }
            }

            var result = new SpeedTestJobResult() { JobId = job.JobId, PositionsAnalyzed = positionsAnalyzed };
            await jobResultPostBack.PostResult(result);
        }

        private Task AnalyzePosition(IChessEngine engine, string fen)
        {
            var tcs = new TaskCompletionSource<bool>();

            var speedTestListener = new SpeedTestListener(tcs);
            engine.AddListener(speedTestListener);

            engine.Go(new ChessPosition(fen), new GoCmd() { MoveTime = SpeedTestJob.AnalysisTimePerPositionMs});

            // The returned task completes after the listener is removed; if no best move arrives
            // it never completes.
            return tcs.Task.ContinueWith(_ =>
            {
                engine.RemoveListener(speedTestListener);
            });
        }

        private class SpeedTestListener : ChessEngineListener
        {
            private readonly TaskCompletionSource<bool> tcs;

            public SpeedTestListener(TaskCompletionSource<bool> tcs)
            {
                this.tcs = tcs;
            }

            public override void OnBestMove(IChessEngine sender, LWMove mvBest, LWMove mvPonder)
            {
                // TrySetResult ignores a second best move instead of throwing.
                tcs.TrySetResult(true);
            }
        }
    }
}
