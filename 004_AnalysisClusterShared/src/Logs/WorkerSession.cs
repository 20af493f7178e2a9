/*
 * Groups a worker's lifecycle logs and finished-job logs into one session. Server id and cores are
 * taken from the preferred log first, falling back to the others.
 */
using AnalysisCluster.Shared.Worker;

namespace AnalysisCluster.Shared.Logs;

public record WorkerSession(string WorkerName, LogMessage CreateServerLog, LogMessage StartedLog, LogMessage TerminatedLog,
    DateTime SessionStart, DateTime? SessionEnd, IReadOnlyList<LogMessage> FinishedJobs)
{
    /// <summary>
    /// The duration is null while the session has no end.
    /// </summary>
    public TimeSpan? Duration => SessionEnd is not null ? (SessionEnd.Value - SessionStart) : null;

    public ServerId? ServerId => TerminatedLog?.Properties.ServerId ?? StartedLog?.Properties.ServerId ?? CreateServerLog?.Properties.ServerId;

    /// <summary>
    /// Cores prefers the started log, then terminated, then create, and falls back to 0 when none
    /// is present.
    /// </summary>
    public int Cores => StartedLog?.Properties.Cores ?? TerminatedLog?.Properties.Cores ?? CreateServerLog?.Properties.Cores ?? 0;

}
