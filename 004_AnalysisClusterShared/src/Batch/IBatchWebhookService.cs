using System;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Batch
{
    /// <summary>
    /// Calls the batch's callback URL when the batch finishes.
    /// </summary>
    public interface IBatchWebhookService
    {
        /// <summary>
        /// Queue a webhook for async delivery.
        /// Returns immediately, delivery happens in background.
        /// </summary>
        Task QueueWebhook(Guid batchId);

        /// <summary>
        /// Attempt to deliver a webhook immediately.
        /// Returns true if delivery succeeded.
        /// Updates batch with delivery status.
        /// </summary>
        Task<bool> DeliverWebhook(Guid batchId);
    }
}
