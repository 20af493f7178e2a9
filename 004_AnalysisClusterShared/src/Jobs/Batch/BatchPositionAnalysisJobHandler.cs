/*
 * Runs one position of a batch through a chess engine. Handle creates the named engine, sets
 * MultiPV, attaches a BatchListener and starts a bounded search built from the job's depth and
 * move time. The listener posts a progress result for each exact line. On bestmove it posts a
 * final result with every collected line and a cost taken from the last line's time. If start-up
 * fails, a zero-cost result is posted and the exception is rethrown. Stop halts the engine and
 * detaches the listener.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using ChessFrameWork;

namespace AnalysisCluster.Shared.Jobs.Batch
{
  public class BatchPositionAnalysisJobHandler : GenericJobHandler<BatchPositionAnalysisJob, BatchPositionAnalysisJobResult>
  {
    private readonly IChessEngineFactory engineFactory;
    private readonly ILogger<BatchPositionAnalysisJobHandler>? logger;
    /// <summary>
    /// Kept in fields so that Stop can reach the engine and listener created by the latest Handle
    /// call.
    /// </summary>
    private BatchListener? listener;
    private IChessEngine? engine;

    public BatchPositionAnalysisJobHandler(IChessEngineFactory chessEngineFactory, ILogger<BatchPositionAnalysisJobHandler>? logger = null)
    {
      engineFactory = chessEngineFactory;
      this.logger = logger;
    }

    public override async Task Handle(BatchPositionAnalysisJob job, IJobResultPostBack<BatchPositionAnalysisJobResult> postBack)
    {
      try
      {
        engine = engineFactory.CreateEngine(job.EngineName);
        var goCmd = CreateGoCmd(job);

        listener = new BatchListener(job, postBack, logger);

        engine.SetMultiPV(job.MultiPV);

        // The listener is attached before the search starts so that the first reported lines reach
        // it.
        engine.AddListener(listener);

        UCIUtil.Go(engine, new ChessPosition(job.FEN), goCmd);
      }
      catch (Exception ex)
      {
        logger?.LogError(ex, "Error handling batch position analysis job {JobId} for batch {BatchId}, position {PositionIndex}", job.JobId, job.BatchId, job.PositionIndex);

        // The failure result carries only the FEN in LineInfo and a cost of zero, so the batch
        // still receives an entry for this position index.
        var failedResult = new BatchPositionAnalysisJobResult
        {
          JobId = job.JobId,
          BatchId = job.BatchId,
          PositionIndex = job.PositionIndex,
          FEN = job.FEN,
          MultiPVS = job.MultiPV,
          EngineName = engine?.Name ?? job.EngineName,
          LineInfo = new EngineSearchInfo { FEN = job.FEN },
          ActualCost = 0m
        };

        await postBack.PostResult(failedResult);
        // Rethrows after posting, so the caller sees the failure and the batch also holds a result
        // for the position.
        throw;
      }
    }

    public override Task UpdateJob(BatchPositionAnalysisJob job)
    {
      // Updates are ignored; the search parameters are fixed once Handle has started it.
      return Task.CompletedTask;
    }

    public override async Task Stop()
    {
      try
      {
        // Both calls do nothing if Handle never created an engine or listener; errors are logged
        // and not propagated.
        engine?.Stop();
        if (listener != null) engine?.RemoveListener(listener);
      }
      catch (Exception ex)
      {
        logger?.LogError(ex, "Error stopping batch position analysis job handler");
      }
    }

    /// <summary>
    /// Infinite is false, so the search is bounded by the job's Depth and MoveTime values, passed
    /// through unchanged.
    /// </summary>
    private GoCmd CreateGoCmd(BatchPositionAnalysisJob job)
    {
      return new GoCmd
      {
        Depth = job.Depth,
        Infinite = false,
        MoveTime = job.MoveTimeMS,
      };
    }

    private class BatchListener : ChessEngineListener
    {
      private readonly IJobResultPostBack<BatchPositionAnalysisJobResult> postBack;
      private readonly BatchPositionAnalysisJob job;
      private readonly ILogger<BatchPositionAnalysisJobHandler>? logger;
      /// <summary>
      /// Starts as an empty info so that OnBestMove has a value to report even if no exact line
      /// arrived.
      /// </summary>
      private EngineSearchInfo lastLineInfo = new();
      /// <summary>
      /// Collects every exact line over all depths and MultiPV slots; the final result carries this
      /// list.
      /// </summary>
      private readonly List<EngineSearchInfo> allLines = new();

      public BatchListener(BatchPositionAnalysisJob analysisJob, IJobResultPostBack<BatchPositionAnalysisJobResult> resultPostBack, ILogger<BatchPositionAnalysisJobHandler>? logger)
      {
        job = analysisJob;
        postBack = resultPostBack;
        this.logger = logger;
      }

      public override async void OnLine(IChessEngine sender, int depth, int seldepth, LineEvalType evalType, bool bMateIn, int eval, int num, LWMove[] arrMvs, int cntMvs)
      {
        // Only exact evaluations are recorded; lines of any other eval type are ignored.
        if (evalType == LineEvalType.Exact)
        {
          lastLineInfo = new EngineSearchInfo
          {
            Depth = depth,
            Eval = eval,
            EvalType = evalType,
            PV = arrMvs[..cntMvs],
            SelDepth = seldepth,
            MultiPV = num,
            MilliSeconds = sender.CalculatingMilliseconds,
            FEN = job.FEN
          };
          allLines.Add(lastLineInfo);

          await postBack.PostProgress(new BatchPositionAnalysisJobResult
          {
            JobId = job.JobId,
            BatchId = job.BatchId,
            PositionIndex = job.PositionIndex,
            LineInfo = lastLineInfo,
            FEN = job.FEN,
            MultiPVS = job.MultiPV,
            EngineName = sender.Name
          });
        }
      }

      /// <summary>
      /// Posts the final result exactly once per search and then detaches, so later engine events
      /// post nothing more for this job.
      /// </summary>
      public override async void OnBestMove(IChessEngine sender, LWMove mvBest, LWMove mvPonder)
      {
        try
        {
          decimal actualCost = CalculateActualCost(lastLineInfo);

          var finalResult = new BatchPositionAnalysisJobResult
          {
            JobId = job.JobId,
            BatchId = job.BatchId,
            PositionIndex = job.PositionIndex,
            LineInfo = lastLineInfo,
            AllLines = allLines,
            FEN = job.FEN,
            MultiPVS = job.MultiPV,
            EngineName = sender.Name,
            ActualCost = actualCost
          };
          await postBack.PostResult(finalResult);
          sender.RemoveListener(this);
        }
        catch (Exception ex)
        {
          logger?.LogError(ex, "Error in OnBestMove for batch {BatchId}, position {PositionIndex}", job.BatchId, job.PositionIndex);
          var failedResult = new BatchPositionAnalysisJobResult
          {
            JobId = job.JobId,
            BatchId = job.BatchId,
            PositionIndex = job.PositionIndex,
            FEN = job.FEN,
            MultiPVS = job.MultiPV,
            EngineName = sender.Name,
            LineInfo = lastLineInfo,
            AllLines = allLines,
            ActualCost = 0
          };
          // The nested try keeps a failed post from escaping this async void handler; the listener
          // is still removed afterwards.
          try
          {
            await postBack.PostResult(failedResult);
          }
          catch (Exception postEx)
          {
            logger?.LogError(postEx, "Error posting failed result for batch {BatchId}, position {PositionIndex}", job.BatchId, job.PositionIndex);
          }
          sender.RemoveListener(this);
        }
      }

      /// <summary>
      /// Bills engine time at 10 per hour using the last exact line's time, for example 90,000 ms /
      /// 3,600,000 = 0.025 hours × 10 = 0.25.
      /// </summary>
      private decimal CalculateActualCost(EngineSearchInfo searchInfo)
      {
        const decimal hourlyRate = 10m;
        decimal durationHours = searchInfo.MilliSeconds / 3_600_000m;
        return durationHours * hourlyRate;
      }
    }
  }
}
