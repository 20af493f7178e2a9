/*
 * Immutable result records: SpotStats holds counts, rates and durations for one window, while the
 * drift and per-server records pair recent and baseline stats with a degrading flag.
 */
using AnalysisCluster.Shared.Worker;

namespace AnalysisCluster.Shared.SpotLifecycle;

public record SpotStats(
    int TotalTerminations,
    int Evictions,
    int ScaledDown,
    int FailedBoot,
    int Unknown,
    double EvictionRate,
    double FailedBootRate,
    double CreationFailureRate,
    TimeSpan? MedianGoodRun,
    TimeSpan? MedianTimeToEviction,
    TimeSpan? P10TimeToEviction);

public record SpotStatsDrift(SpotStats Recent, SpotStats Baseline, bool IsDegrading);

public record SpotStatsRow(ServerId ServerId, string Region, SpotStats Recent, SpotStats Baseline, bool IsDegrading);
