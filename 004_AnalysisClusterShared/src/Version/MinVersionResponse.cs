namespace AnalysisCluster.Shared.Version;

/// <summary>
/// Response DTO for minimum version API.
/// </summary>
public class MinVersionResponse {
    /// <summary>
    /// A JSON body that omits a field leaves it as an empty string instead of null.
    /// </summary>
    public string MinimumVersion { get; set; } = string.Empty;
    public string DownloadUrl { get; set; } = string.Empty;
}
