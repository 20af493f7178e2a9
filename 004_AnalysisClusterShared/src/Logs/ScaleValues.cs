/*
 * Immutable point-in-time record of job, desired, worker and server counts.
 */
using System;

namespace AnalysisCluster.Shared.Logs
{
    public record ScaleValues(DateTime Time, int Jobs, double Desired, int RunningWorkers, int IdleWorkers, int RunningServers, int CreatingServers);
}
