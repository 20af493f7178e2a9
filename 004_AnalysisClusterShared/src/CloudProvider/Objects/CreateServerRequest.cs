namespace AnalysisCluster.Shared.CloudProvider.Objects;

/// <summary>
/// Asks the provider for a new server of the given type.
/// </summary>
public record struct CreateServerRequest(string Name, string ServerType, bool IsSpot = false);
