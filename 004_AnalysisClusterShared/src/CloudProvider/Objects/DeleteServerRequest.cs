using AnalysisCluster.Shared.Worker;

namespace AnalysisCluster.Shared.CloudProvider.Objects;

/// <summary>
/// Names the server to delete.
/// </summary>
public record struct DeleteServerRequest(ServerId ServerId);
