namespace AnalysisCluster.Shared.CloudProvider.Objects;

/// <summary>
/// Whether the create call succeeded, and the server it created.
/// </summary>
public record struct CreateServerResponse(bool Success, CloudServer? Server);
