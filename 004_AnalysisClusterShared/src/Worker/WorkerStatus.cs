/*
 * Immutable snapshot of a worker's state; each transition method returns a copy made with a with
 * expression, sets the new condition and stamps UpdatedOn with the current UTC time. Idle, Die,
 * WaitForRemoval and Create clear JobId, Work sets it, and NeedsHelp and Evict keep it, so the job
 * held by a worker that needs help or is being evicted stays recorded.
 */
using System;

namespace AnalysisCluster.Shared.Worker;

public record WorkerStatus(string Id, string WorkerName, string SlaveVersion, Working WorkCondition, Guid? JobId, DateTime CreatedOn, DateTime UpdatedOn, int Cores, string IPAddress, ServerId ServerId, DateTime? SimulateEviction = null, string? ServerGroup = null) {
    /// <summary>
    /// Starts a new worker in the Creating state with no Id or job and both timestamps set to now.
    /// </summary>
    public WorkerStatus(string workerName, string slaveVersion, int cores, string ip, ServerId serverId, string? serverGroup = null) : this(null, workerName, slaveVersion, Working.Creating, null, DateTime.UtcNow, DateTime.UtcNow, cores, ip, serverId, null, serverGroup) { }

    public WorkerStatus Work(Guid jobId) => this with { UpdatedOn = DateTime.UtcNow, JobId = jobId, WorkCondition = Working.Working };
    public WorkerStatus Idle() => this with { UpdatedOn = DateTime.UtcNow, WorkCondition = Working.Idle, JobId = null };
    public WorkerStatus Die() => this with { UpdatedOn = DateTime.UtcNow, WorkCondition = Working.Dying, JobId = null };
    public WorkerStatus WaitForRemoval() => this with { UpdatedOn = DateTime.UtcNow, WorkCondition = Working.WaitingForRemoval, JobId = null };
    public WorkerStatus Create() => this with { UpdatedOn = DateTime.UtcNow, WorkCondition = Working.Creating, JobId = null };
    public WorkerStatus NeedsHelp() => this with { UpdatedOn = DateTime.UtcNow, WorkCondition = Working.NeedsHelp };
    public WorkerStatus Evict() => this with { UpdatedOn = DateTime.UtcNow, WorkCondition = Working.Evicting };
    /// <summary>
    /// Change only the IP or the simulated eviction time, leaving the condition and job unchanged.
    /// </summary>
    public WorkerStatus WithIP(string ip) => this with { IPAddress = ip, UpdatedOn = DateTime.UtcNow };
    public WorkerStatus WithSimulateEviction(DateTime? evictionTime) => this with { SimulateEviction = evictionTime, UpdatedOn = DateTime.UtcNow };

    /// <summary>
    /// Static so they can be passed as predicates, as in statuses.Where(WorkerStatus.IsIdle).
    /// </summary>
    public static bool IsWorking(WorkerStatus status) => status.WorkCondition == Working.Working;
    public static bool IsIdle(WorkerStatus status) => status.WorkCondition == Working.Idle;
    public static bool IsDying(WorkerStatus status) => status.WorkCondition == Working.Dying;
}
