using System;
using System.Threading;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Batch
{
    /// <summary>
    /// Pushes batch progress to subscribed clients as server-sent events.
    /// </summary>
    public interface IBatchSseService
    {
        /// <summary>
        /// Stream SSE events for a specific batch.
        /// Client subscribes to batchId and receives events:
        /// - progress
        /// - position_complete (per position)
        /// - batch_complete (on finish)
        /// - error (on error)
        /// </summary>
        Task StreamBatchProgress(Guid batchId, Func<string, Task> writeAsync, CancellationToken cancellationToken);

        /// <summary>
        /// Send a progress update event.
        /// </summary>
        Task SendProgressUpdate(Guid batchId, int completedPositions, int failedPositions, int totalPositions);

        /// <summary>
        /// Send position completed event.
        /// </summary>
        Task SendPositionComplete(Guid batchId, int positionIndex, BatchPositionResult result);

        /// <summary>
        /// Send batch completed event.
        /// </summary>
        Task SendBatchComplete(Guid batchId, BatchStatus finalStatus);

        /// <summary>
        /// Send error event.
        /// </summary>
        Task SendError(Guid batchId, string errorMessage);
    }
}
