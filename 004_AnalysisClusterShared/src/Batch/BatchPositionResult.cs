using ChessFrameWork;

namespace AnalysisCluster.Shared.Batch;

/// <summary>
/// Result for a single position within a batch
/// </summary>
public class BatchPositionResult
{
    /// <summary>
    /// Result of one position in a batch, from either an engine job or the cache.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid BatchId { get; set; }
    public Guid? ChildJobId { get; set; }  // Null if from cache
    /// <summary>
    /// Together with BatchId, this identifies the result when it is updated or read.
    /// </summary>
    public int PositionIndex { get; set; }  // Index in original batch
    
    public string FEN { get; set; } = string.Empty;
    public PositionStatus Status { get; set; } = PositionStatus.Pending;
    
    // Best line only
    public EngineSearchInfo? BestLine { get; set; }
    
    // All MultiPV lines found by engine
    public List<EngineSearchInfo> AllLines { get; set; } = new();
    
    public string EngineName { get; set; } = string.Empty;
    public DateTime? CompletedAt { get; set; }
    public bool FromCache { get; set; }
    /// <summary>
    /// EstimatedCost is set before analysis, ActualCost after it.
    /// </summary>
    public decimal EstimatedCost { get; set; }
    public decimal ActualCost { get; set; }
    public string? ErrorMessage { get; set; }
}
