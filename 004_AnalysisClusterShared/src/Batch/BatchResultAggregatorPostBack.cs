/*
 * Folds finished per-position batch results into the stored batch and closes the batch once every
 * position is accounted for. PostResult saves one position's result and status, bumps the batch
 * counters and pushes live events when an SSE service is present. It then calls
 * CheckBatchCompletion, which runs under a lock. That check reloads the batch, totals the cost of
 * all stored position results, picks the final status and refunds the unused part of the upfront
 * charge. It saves the batch before announcing completion.
 */
using AnalysisCluster.Shared.Jobs;
using AnalysisCluster.Shared.Jobs.Batch;
using AnalysisCluster.Shared.Billing;
using Microsoft.Extensions.Logging;

namespace AnalysisCluster.Shared.Batch;

/// <summary>
/// Postback implementation that aggregates batch position results and triggers webhooks when complete
/// </summary>
public class BatchResultAggregatorPostBack : GenericJobResultPostBack<BatchPositionAnalysisJobResult>
{
    private readonly IBatchService batchService;
    private readonly IBatchBillingService batchBillingService;
    private readonly IBatchWebhookService? webhookService;
    private readonly IBatchSseService? sseService;
    private readonly ILogger<BatchResultAggregatorPostBack> logger;
    /// <summary>
    /// Static, so one lock is shared by every instance and completion checks for all batches run
    /// one at a time; two results arriving together cannot both finalize and refund the same batch.
    /// </summary>
    private static readonly SemaphoreSlim completionLock = new(1, 1);

    public BatchResultAggregatorPostBack(
        IBatchService batchService,
        IBatchBillingService batchBillingService,
        ILogger<BatchResultAggregatorPostBack> logger,
        IBatchWebhookService? webhookService = null,
        IBatchSseService? sseService = null)
    {
        this.batchService = batchService;
        this.batchBillingService = batchBillingService;
        this.logger = logger;
        this.webhookService = webhookService;
        this.sseService = sseService;
    }

    public override Task PostProgress(BatchPositionAnalysisJobResult progress)
    {
        // Batch positions don't report progress individually
        return Task.CompletedTask;
    }

    public override async Task PostResult(BatchPositionAnalysisJobResult result)
    {
        try
        {
            // Determine position status based on actual result
            bool positionFailed = result.ActualCost == 0 && result.LineInfo?.Depth <= 0;
            // A position fails only when it cost nothing and its line depth is 0 or less. Cost 0
            // with depth 0 gives Failed, while cost 0 with depth 18 gives Completed. If LineInfo
            // is null the lifted comparison is false, so the position counts as Completed.
            PositionStatus status = positionFailed ? PositionStatus.Failed : PositionStatus.Completed;
            
            // Update position result
            await batchService.UpdatePositionResult(
                result.BatchId,
                result.PositionIndex,
                result,
                result.ActualCost,
                status,
                positionFailed ? "Analysis failed" : null
            );

            // Increment completed/failed position count
            await batchService.IncrementCompletedPositions(result.BatchId, result.ActualCost, positionFailed);

            // Send position complete event
            if (sseService != null)
            {
                // Re-reads the stored result after the update, so the event carries the saved
                // record rather than the raw job result.
                var positionResult = await batchService.GetPositionResult(result.BatchId, result.PositionIndex);
                if (positionResult != null)
                {
                    await sseService.SendPositionComplete(result.BatchId, result.PositionIndex, positionResult);
                }
            }

            // Send progress update
            var batch = await batchService.GetBatch(result.BatchId);
            if (batch != null && sseService != null)
            {
                // This event sends completed, failed and total counts; cached positions are not
                // included in it.
                await sseService.SendProgressUpdate(
                    result.BatchId,
                    batch.CompletedPositions,
                    batch.FailedPositions,
                    batch.TotalPositions
                );
            }

            // Check if batch is complete and trigger webhook
            await CheckBatchCompletion(result.BatchId);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Error in PostResult for batch {BatchId}, position {PositionIndex}", 
                result.BatchId, result.PositionIndex);
        }
    }

    public async Task CheckBatchCompletion(Guid batchId)
    {
        await completionLock.WaitAsync();
        try
        {
            Batch? batch = await batchService.GetBatch(batchId);
            if (batch == null)
            {
                logger.LogWarning("Batch {BatchId} not found when checking completion", batchId);
                return;
            }

            // A batch still waiting on positions returns here before any results are read or any
            // billing is touched.
            if (!batch.IsComplete)
            {
                return;  // Not all positions complete yet
            }

            // An already-finalized batch returns here, so a repeat call after finalization neither
            // refunds twice nor re-sends events.
            if (batch.Status == BatchStatus.Completed || batch.Status == BatchStatus.Failed || batch.Status == BatchStatus.PartiallyCompleted)
            {
                return;  // Already finalized
            }

            logger.LogInformation("Batch {BatchId} is complete. Calculating refund.", batchId);

            // Get all position results to calculate actual cost
            var results = await batchService.GetBatchResults(batchId, page: 1, pageSize: int.MaxValue);
            
            // Cost is summed from the stored position results, fetched in one page of int.MaxValue
            // size, not from the batch counters. A position in any status other than Completed,
            // Cached or Failed adds its cost but counts in neither tally.
            decimal actualCost = 0;
            int successCount = 0;
            int failedCount = 0;
            
            foreach (var r in results)
            {
                actualCost += r.ActualCost;
                if (r.Status == PositionStatus.Completed || r.Status == PositionStatus.Cached)
                    successCount++;
                else if (r.Status == PositionStatus.Failed)
                    failedCount++;
            }

            // Calculate refund (upper limit minus actual cost)
            decimal refundAmount = batch.UpperLimitDucats - actualCost;

            // Update batch with actual cost and status
            batch.ActualCost = actualCost;
            // For the status, no failures gives Completed, failures with no successes gives
            // Failed, and a mix gives PartiallyCompleted. For example, 9 successes and 1 failure
            // gives PartiallyCompleted.
            batch.CompletedAt = DateTime.UtcNow;
            
            // Determine final status based on success/failure ratio
            if (failedCount == 0)
                batch.Status = BatchStatus.Completed;
            else if (successCount == 0)
                batch.Status = BatchStatus.Failed;
            else
                batch.Status = BatchStatus.PartiallyCompleted;

            // Process refund
            if (refundAmount > 0)
            {
                // The refund is the upfront charge minus the summed cost, so 10 charged and 7.5
                // used refunds 2.5. When cost meets or exceeds the charge, nothing is refunded and
                // RefundTransactionId stays unset.
                logger.LogInformation("Batch {BatchId} refunding {RefundAmount} ducats (charged {UpperLimit}, actual {ActualCost})",
                    batchId, refundAmount, batch.UpperLimitDucats, actualCost);
                    
                Guid refundTxId = await batchBillingService.RefundDucats(
                    batch.Username,
                    refundAmount,
                    $"Batch {batchId} overpayment refund",
                    batchId
                );
                
                // Kept on the batch so the refund transaction is saved with the final state by
                // UpdateBatch below.
                batch.RefundTransactionId = refundTxId;
            }
            else
            {
                logger.LogInformation("Batch {BatchId} complete with no refund needed (charged {UpperLimit}, actual {ActualCost})",
                    batchId, batch.UpperLimitDucats, actualCost);
            }

            // Save final batch state
            await batchService.UpdateBatch(batch);
            
            logger.LogInformation("Batch {BatchId} finalized: Status={Status}, Completed={Completed}/{Total}, Failed={Failed}",
                batchId, batch.Status, successCount, batch.TotalPositions, failedCount);
            
            // Send SSE batch_complete event
            if (sseService != null)
            {
                // Events go out only after UpdateBatch, so a listener that reads the batch on this
                // event sees the final status.
                await sseService.SendBatchComplete(batchId, batch.Status);
            }
            
            // Trigger webhook if configured (use persisted webhook URL)
            if (webhookService != null && !string.IsNullOrEmpty(batch.WebhookUrl))
            {
                logger.LogInformation("Triggering webhook for batch {BatchId}", batchId);
                await webhookService.QueueWebhook(batchId);
            }
        }
        catch (Exception ex)
        {
            // Errors are logged, not rethrown. An error before UpdateBatch leaves the stored
            // status unchanged, and the finally block frees the lock either way so later checks
            // are not blocked.
            logger.LogError(ex, "Error checking batch completion for {BatchId}", batchId);
        }
        finally
        {
            completionLock.Release();
        }
    }
}
