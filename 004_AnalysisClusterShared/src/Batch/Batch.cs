using ChessFrameWork;

namespace AnalysisCluster.Shared.Batch;

/// <summary>
/// Represents a batch analysis request containing multiple positions
/// </summary>
public class Batch
{
    /// <summary>
    /// A multi-position analysis request with its progress counters and billing totals.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Username { get; set; } = string.Empty;
    public string ApiKeyId { get; set; } = string.Empty;  // Which API key created this batch
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
    public BatchStatus Status { get; set; } = BatchStatus.Queued;
    public DateTime? StartedAt { get; set; }
    public DateTime? CompletedAt { get; set; }
    
    public BatchOptions Options { get; set; } = new();
    
    // Job IDs for all positions in this batch (children)
    public List<Guid> ChildJobIds { get; set; } = new();
    
    // Progress tracking
    public int TotalPositions { get; set; }
    public int CompletedPositions { get; set; }
    public int FailedPositions { get; set; }
    public int CachedPositions { get; set; }
    /// <summary>
    /// Failed positions count alongside completed and cached ones, so a batch with failures
    /// still completes once all counters together reach TotalPositions. True at once when TotalPositions is 0.
    /// </summary>
    public bool IsComplete => CompletedPositions + CachedPositions + FailedPositions >= TotalPositions;
    
    // Billing
    public decimal UpperLimitDucats { get; set; }  // Total deducted upfront
    public decimal ActualCost { get; set; }
    public Guid? DeductionTransactionId { get; set; }
    public Guid? RefundTransactionId { get; set; }
    
    // Webhook persistence (survive restarts)
    public string WebhookUrl { get; set; } = string.Empty;
    /// <summary>
    /// Kept on the batch so webhook retries can continue after a restart.
    /// </summary>
    public int WebhookRetryCount { get; set; } = 0;
    public DateTime? LastWebhookAttempt { get; set; }
}
