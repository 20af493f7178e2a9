using System;
using System.Threading.Tasks;



namespace AnalysisCluster.Shared.Billing
{
    /// <summary>
    /// Per-job billing by cores and time interval, settled in steps by a hosted billing service.
    /// </summary>
    public interface IBillingService
    {
        Task AddJob(int cores,
            string serverId,
            Guid jobId,
            BillingInterval billingInterval,
            string username,
            decimal pricePerUnit,
            bool isPremiumJob,
            Guid? teamId = null,
            Guid? planId = null);

        /// <summary>
        /// Checked before a premium job starts.
        /// </summary>
        Task<bool> CanStartPremium(string username);

        /// <summary>
        /// Tells whether a matching bill is already open, so a new job can join it instead of
        /// opening another.
        /// </summary>
        Task<bool> HasOpenBill(
            int cores,
            BillingInterval billingInterval,
            string username,
            decimal pricePerUnit,
            bool isPremiumJob);

        /// <summary>
        /// The methods below are steps of the billing loop; each returns true when it did some
        /// work.
        /// </summary>
        Task<bool> AddTransactions();
        Task<bool> FinishBill();
        /// <summary>
        /// Stamps the job's end time, which fixes how much of its runtime is billed.
        /// </summary>
        Task FinishJob(Guid jobId, DateTime finishedDate);
        Task<bool> PayNextTransaction();
        Task<bool> PrepareNextTransaction();

        /// <summary>
        /// Atomically attach a replacement job to the original's bill transaction.
        /// Must be called before the original job enters a terminal state (Ok/Faulty/
        /// JobDeleteSuicide) so the billing hosted service counts both the original’s elapsed
        /// time and the replacement's time against the same WAITING transaction. Idempotent:
        /// a duplicated call appends the same replacement id once.
        /// </summary>
        Task AddReplacementJob(Guid originalJobId, Guid replacementJobId);

        /// <summary>
        /// Promote any RUNNING bills whose only transaction is already <see cref="TransactionStatus.PAID"/>
        /// to <see cref="BillingStatus.FINISHED"/>. Heals PAID-without-terminal-bill rows left over from
        /// <see cref="PayNextTransaction"/>'s premature <c>FinishedDate = UtcNow</c> stamp.
        /// Returns true if at least one bill was healed.
        /// </summary>
        Task<bool> CleanupOrphanRunningBills();
    }
}
