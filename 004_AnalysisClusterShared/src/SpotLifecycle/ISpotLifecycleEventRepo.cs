using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.SpotLifecycle
{
    /// <summary>
    /// Append-only log of spot instance lifecycle events.
    /// </summary>
    public interface ISpotLifecycleEventRepo
    {
        Task Append(SpotLifecycleEvent evt);

        /// <summary>
        /// Returns the full event history of one worker.
        /// </summary>
        Task<IReadOnlyList<SpotLifecycleEvent>> GetByWorkerName(string workerName);

        /// <summary>
        /// Returns the most recent eviction warning for the given worker since the given time, or null.
        /// </summary>
        Task<SpotLifecycleEvent> GetLatestEvictionWarning(string workerName, DateTime since);
    }
}
