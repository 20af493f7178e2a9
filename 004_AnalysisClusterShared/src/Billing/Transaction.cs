/*
 * Records one ducat movement for a user, with its amount, status, type and bill link; Id and
 * Created default to a new Guid and the current UTC time.
 */
using System;

namespace AnalysisCluster.Shared.Billing;

public class Transaction
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public DateTime Created  { get; set; } = DateTime.UtcNow;
    public string Username { get; set; } = string.Empty;
    public Guid BillId { get; set; } = Guid.Empty;
    public decimal DucatAmount { get; set; }
    public int TransactionId { get; set; }
    public TransactionStatus Status { get; set; }
    public TransactionType Type { get; set; }
}
