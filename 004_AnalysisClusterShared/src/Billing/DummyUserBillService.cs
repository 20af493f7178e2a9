/*
 * Answers bill queries with fixed in-memory values built on each call, with no storage or lookup.
 * Every call yields the same amounts and statuses but fresh Guids and current UTC times. The given
 * username is copied into the bill and into each transaction.
 */
namespace AnalysisCluster.Shared.Billing;

public class DummyUserBillService : IUserBillService
{
    /// <summary>
    /// Returns a list with exactly one bill and its two transactions; the method has no awaits, so
    /// the task is already complete when returned.
    /// </summary>
    public async Task<IEnumerable<BillTransactions>> GetUserBills(string username)
    {
        return new List<BillTransactions>
        {
            new BillTransactions
            {
                // A running per-minute bill: 4 cores at 0.5 ducats per 1-minute unit and a
                // 1440-minute payment cycle, with both the add window and the paid period ending
                // one hour after creation.
                Bill = new Bill
                {
                    Id = Guid.NewGuid(),
                    JobIds = new List<Guid> { Guid.NewGuid(), Guid.NewGuid() },
                    TransactionIds = new List<Guid> { Guid.NewGuid(), Guid.NewGuid() },
                    BillingInterval = BillingInterval.MINUTE,
                    BillingStatus = BillingStatus.RUNNING,
                    Username = username,
                    Cores = 4,
                    DucatsPerUnit = 0.5m,
                    UnitMinutes = 1,
                    PaymentMinutesCycle = 1440,
                    Created = DateTime.UtcNow,
                    CanAddUntil = DateTime.UtcNow.AddHours(1),
                    PaidUntil = DateTime.UtcNow.AddHours(1)
                },
                Transactions = new List<Transaction>
                {
                    new Transaction
                    {
                        // Two pay transactions: one of 10.0 ducats with status PAID and one of 5.0
                        // ducats still CREATED, with TransactionId values 12345 and 12346.
                        Id = Guid.NewGuid(),
                        Created = DateTime.UtcNow,
                        Username = username,
                        BillId = Guid.NewGuid(),
                        DucatAmount = 10.0m,
                        TransactionId = 12345,
                        Status = TransactionStatus.PAID,
                        Type = TransactionType.PAY
                    },
                    new Transaction
                    {
                        Id = Guid.NewGuid(),
                        Created = DateTime.UtcNow,
                        Username = username,
                        BillId = Guid.NewGuid(),
                        DucatAmount = 5.0m,
                        TransactionId = 12346,
                        Status = TransactionStatus.CREATED,
                        Type = TransactionType.PAY
                    }
                }
            }
        };
    }

    /// <summary>
    /// Builds the same single bill and transactions as GetUserBills, but returns them bare rather
    /// than in a list; the returned bill's Id is newly generated on each call.
    /// </summary>
    public async Task<BillTransactions> GetUserBill(string username, Guid billId)
    {
        return new BillTransactions
        {
            Bill = new Bill
            {
                Id = Guid.NewGuid(),
                JobIds = new List<Guid> { Guid.NewGuid(), Guid.NewGuid() },
                TransactionIds = new List<Guid> { Guid.NewGuid(), Guid.NewGuid() },
                BillingInterval = BillingInterval.MINUTE,
                BillingStatus = BillingStatus.RUNNING,
                Username = username,
                Cores = 4,
                DucatsPerUnit = 0.5m,
                UnitMinutes = 1,
                PaymentMinutesCycle = 1440,
                Created = DateTime.UtcNow,
                CanAddUntil = DateTime.UtcNow.AddHours(1),
                PaidUntil = DateTime.UtcNow.AddHours(1)
            },
            Transactions = new List<Transaction>
        {
            new Transaction
            {
                // Same amounts, statuses and TransactionId values as in GetUserBills, so both
                // methods show identical figures.
                Id = Guid.NewGuid(),
                Created = DateTime.UtcNow,
                Username = username,
                BillId = Guid.NewGuid(),
                DucatAmount = 10.0m,
                TransactionId = 12345,
                Status = TransactionStatus.PAID,
                Type = TransactionType.PAY
            },
            new Transaction
            {
                Id = Guid.NewGuid(),
                Created = DateTime.UtcNow,
                Username = username,
                BillId = Guid.NewGuid(),
                DucatAmount = 5.0m,
                TransactionId = 12346,
                Status = TransactionStatus.CREATED,
                Type = TransactionType.PAY
            }
        }
        };
    }
}
