/*
 * Carries a finished batch's summary to its webhook. It holds the status as text, timestamps,
 * per-outcome position counts, the upfront ducat ceiling set against actual cost and refund, and
 * the options the batch ran with.
 */
using ChessFrameWork;

namespace AnalysisCluster.Shared.Batch;

/// <summary>
/// Webhook payload sent when a batch is completed
/// </summary>
public class BatchWebhookPayload
{
    public Guid BatchId { get; set; }
    public string Status { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; }
    public DateTime? CompletedAt { get; set; }
    public int TotalPositions { get; set; }
    public int CompletedPositions { get; set; }
    public int CachedPositions { get; set; }
    public int FailedPositions { get; set; }
    public decimal UpperLimitDucats { get; set; }
    public decimal ActualCost { get; set; }
    public decimal RefundAmount { get; set; }
    public BatchOptions Options { get; set; } = new();
}
