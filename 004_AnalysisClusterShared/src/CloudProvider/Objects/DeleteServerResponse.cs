/*
 * Carries only whether a server deletion succeeded, as a value type.
 */
namespace AnalysisCluster.Shared.CloudProvider.Objects;

public record struct DeleteServerResponse(bool Success);
