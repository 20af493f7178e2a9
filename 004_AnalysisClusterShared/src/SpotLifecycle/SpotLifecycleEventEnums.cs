/*
 * Kinds of spot instance lifecycle events, from creation attempt through termination, and the
 * reasons an instance can be terminated for.
 */
using AnalysisCluster.Shared.Jobs;
using AnalysisCluster.Shared.Worker;


namespace AnalysisCluster.Shared.SpotLifecycle
{
    public enum SpotLifecycleEventType
    {
        CreationAttempt,
        InstanceCreated,
        SlaveRegistered,
        EvictionWarningReceived,
        InstanceTerminated,
    }

    public enum TerminationReason
    {
        Evicted,
        ScaledDown,
        FailedToBoot,
        Unknown,
    }
}
