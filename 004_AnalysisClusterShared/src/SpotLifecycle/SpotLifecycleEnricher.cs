/*
 * Builds the InstanceTerminated event for a worker from its earlier lifecycle events. The first
 * creation and registration events in the given order and the newest eviction warning supply
 * timestamps, which become second counts up to now and decide the final termination reason.
 */
using AnalysisCluster.Shared.Worker;

namespace AnalysisCluster.Shared.SpotLifecycle;

public static class SpotLifecycleEnricher
{
    public static SpotLifecycleEvent BuildTerminationEvent(
        WorkerStatus worker,
        TerminationReason reason,
        string? stateReasonCode,
        IEnumerable<SpotLifecycleEvent> priorEvents,
        DateTime now)
    {
        // Materializes the sequence once so the three lookups below do not enumerate it
        // repeatedly; an input that already implements IList is used as is.
        var prior = priorEvents as IList<SpotLifecycleEvent> ?? priorEvents.ToList();
        var created = prior.FirstOrDefault(e => e.EventType == SpotLifecycleEventType.InstanceCreated);
        var registered = prior.FirstOrDefault(e => e.EventType == SpotLifecycleEventType.SlaveRegistered);
        var warning = prior
            .Where(e => e.EventType == SpotLifecycleEventType.EvictionWarningReceived)
            .OrderByDescending(e => e.Timestamp)
            .FirstOrDefault();

        // Each duration is whole seconds from that event to now, truncated by the int cast, and
        // null when the event is absent; e.g. created at 10:00:00 with now 10:02:30.9 gives 150.
        int? lifetime = created == null ? null : (int)(now - created.Timestamp).TotalSeconds;
        int? productive = registered == null ? null : (int)(now - registered.Timestamp).TotalSeconds;
        int? leadSeconds = warning == null ? null : (int)(now - warning.Timestamp).TotalSeconds;

        var effectiveReason = reason;
        // Any eviction warning overrides the passed reason; without one, Unknown for a worker that
        // never registered becomes FailedToBoot, and every other reason stands.
        if (warning != null) effectiveReason = TerminationReason.Evicted;
        else if (reason == TerminationReason.Unknown && registered == null)
            effectiveReason = TerminationReason.FailedToBoot;

        // Region and instance id come only from the creation event, and the provider falls back to
        // the worker's server id; lead seconds survive only when a warning existed.
        return new SpotLifecycleEvent
        {
            Timestamp = now,
            EventType = SpotLifecycleEventType.InstanceTerminated,
            CloudProvider = created?.CloudProvider ?? worker.ServerId.CloudProvider,
            Region = created?.Region,
            ServerId = worker.ServerId,
            WorkerName = worker.WorkerName,
            CloudInstanceId = created?.CloudInstanceId,
            TerminationReason = effectiveReason,
            StateReasonCode = stateReasonCode,
            LifetimeSeconds = lifetime,
            ProductiveLifetimeSeconds = productive,
            EvictionWarningLeadSeconds = effectiveReason == TerminationReason.Evicted ? leadSeconds : null,
        };
    }
}
