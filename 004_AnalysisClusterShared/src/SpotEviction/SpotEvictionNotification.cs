/*
 * Immutable eviction message naming the worker, its server, the eviction time, provider and any
 * current job.
 */
using AnalysisCluster.Shared.Worker;

namespace AnalysisCluster.Shared.SpotEviction;

public record SpotEvictionNotification(
    string WorkerName,
    string ServerId,
    DateTime EvictionTime,
    string CloudProvider,
    Guid? CurrentJobId
);
