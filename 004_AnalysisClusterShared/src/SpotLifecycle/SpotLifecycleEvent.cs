/*
 * Holds one spot-instance lifecycle record; the fields are nullable or defaulted so one shape can
 * carry any event type with only its relevant fields set.
 */
using AnalysisCluster.Shared.Worker;

namespace AnalysisCluster.Shared.SpotLifecycle;

public class SpotLifecycleEvent
{
    public string? Id { get; set; }

    public string CloudProvider { get; set; } = "";

    public SpotLifecycleEventType EventType { get; set; }

    public string? Region { get; set; }

    public ServerId? ServerId { get; set; }

    public string? WorkerName { get; set; }

    public string? CloudInstanceId { get; set; }

    public bool? Success { get; set; }

    public string? ErrorCode { get; set; }

    public string? ErrorMessage { get; set; }

    public decimal? SpotMaxPrice { get; set; }

    public decimal? SpotPriceAtCreation { get; set; }

    public DateTime? ScheduledEvictionTime { get; set; }

    public Guid? JobIdAtTime { get; set; }

    public TerminationReason? TerminationReason { get; set; }

    public string? StateReasonCode { get; set; }

    public int? LifetimeSeconds { get; set; }

    public int? ProductiveLifetimeSeconds { get; set; }

    /// <summary>
    /// The enricher fills this only when an eviction warning preceded termination, as seconds from
    /// that warning to the termination time.
    /// </summary>
    public int? EvictionWarningLeadSeconds { get; set; }

    public Dictionary<string, string>? Tags { get; set; }

    /// <summary>
    /// Defaults to UTC at construction; the enricher overwrites it with its own now.
    /// </summary>
    public DateTime Timestamp { get; set; } = DateTime.UtcNow;
}
