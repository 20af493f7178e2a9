using AnalysisCluster.Shared.Jobs;

using Microsoft.Extensions.Logging;

using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.JobRegistry
{
    /// <summary>
    /// Live job counts per team, keyed by (cores, memory).
    /// </summary>
    public interface IJobStatsProvider
    {
        /// <summary>
        /// Returns all known team JobStats items mapped by (cores, memory)
        /// with live counts of queued, running, finished, and faulty jobs.
        /// </summary>
        Task<IDictionary<(int, int), JobStats>> GetStats();
    }
}
