namespace AnalysisCluster.Shared.Batch;

/// <summary>
/// Request to submit a batch of positions for analysis
/// </summary>
public class BatchSubmitRequest
{
    /// <summary>
    /// Positions are given as FEN strings.
    /// </summary>
    public List<string> Positions { get; set; } = new();
    public string EngineName { get; set; } = string.Empty;
    /// <summary>
    /// Null means the default depth from BatchOptions, 20.
    /// </summary>
    public int? Depth { get; set; }
    public int MultiPV { get; set; } = 1;
    public int MaxTimeMS { get; set; }
    /// <summary>
    /// Plain int, converted to JobPriority elsewhere.
    /// </summary>
    public int Priority { get; set; } = 1;
    public string? WebhookUrl { get; set; }  // Optional webhook to receive results when batch completes
}
