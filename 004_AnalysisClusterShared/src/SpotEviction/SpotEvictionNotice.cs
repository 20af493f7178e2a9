/*
 * Immutable description of a pending eviction: action name, eviction time and the reporting
 * detector's provider.
 */
namespace AnalysisCluster.Shared.SpotEviction;

public record SpotEvictionNotice(
    string Action,
    DateTime EvictionTime,
    string CloudProvider
);
