/*
 * Reports a submitted batch's id and its position counts, split into cache hits and newly created
 * jobs, plus the ducat ceiling, the amount deducted and a message.
 */
namespace AnalysisCluster.Shared.Batch;

/// <summary>
/// Response after submitting a batch
/// </summary>
public class BatchSubmitResponse
{
    public Guid BatchId { get; set; }
    public int TotalPositions { get; set; }
    public int CachedPositions { get; set; }
    public int NewJobsCreated { get; set; }
    public decimal UpperLimitDucats { get; set; }
    public decimal DeductedAmount { get; set; }
    public string Message { get; set; } = string.Empty;
}
