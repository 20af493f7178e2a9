/*
 * Ducat billing for batches. It reads a user's balance, and deducts or refunds an amount with a
 * description tagged with a batch id. Deductions and refunds each return a Guid.
 */
using System;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Batch
{
    public interface IBatchBillingService
    {
        Task<decimal> GetUserBalance(string username);
        Task<Guid> DeductDucats(string username, decimal amount, string description, Guid batchId);
        Task<Guid> RefundDucats(string username, decimal amount, string description, Guid batchId);
    }
}
