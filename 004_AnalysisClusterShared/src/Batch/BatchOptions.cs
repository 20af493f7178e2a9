namespace AnalysisCluster.Shared.Batch;

/// <summary>
/// Options for batch analysis
/// </summary>
public class BatchOptions
{
    public string EngineName { get; set; } = string.Empty;
    /// <summary>
    /// Search depth used when the caller gives none.
    /// </summary>
    public int Depth { get; set; } = 20;  // Default: 20
    public int MultiPV { get; set; } = 1;
    public int MaxTimeMS { get; set; }
    /// <summary>
    /// Batches default to the lowest job priority.
    /// </summary>
    public AnalysisCluster.Shared.Jobs.JobPriority Priority { get; set; } = AnalysisCluster.Shared.Jobs.JobPriority.LOWEST;  // Default: Lowest for batches
}
