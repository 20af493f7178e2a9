using AnalysisCluster.Shared.Worker;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.SpotLifecycle
{
    /// <summary>
    /// Read-side aggregator over spot lifecycle events.
    /// Backs both the autoscaler's preference logic and the admin metrics API.
    ///
    /// Windows are passed in as <see cref="TimeSpan"/> rather than dates so callers can express
    /// "last 7 days" / "90 days" / etc. without recomputing the absolute cutoff.
    /// </summary>
    public interface ISpotStatsProvider
    {
        /// <summary>
        /// Computes point-in-time stats for one (serverId, region) instance type over the trailing
        /// <paramref name="window"/>. Used by the autoscaler's <c>WaitForSlaveToStart</c> to bias
        /// selection away from instances that have been getting evicted.
        /// </summary>
        Task<SpotStats> Get(ServerId serverId, string region, TimeSpan window);

        /// <summary>
        /// Compares <paramref name="recent"/> against <paramref name="baseline"/> for the same instance,
        /// returning a <see cref="SpotStatsDrift"/>. Catches the "this was great for 90 days then
        /// degraded" case the absolute 90-day average hides.
        /// </summary>
        Task<SpotStatsDrift> Compare(ServerId serverId, string region, TimeSpan recent, TimeSpan baseline);

        /// <summary>
        /// Computes per (serverId, region) stats for every instance type that has lifecycle data in
        /// the trailing <paramref name="baseline"/> window. Used by the ranker, which ranks all
        /// candidate types at once rather than querying per-type.
        /// </summary>
        Task<IReadOnlyList<SpotStatsRow>> GetAll(TimeSpan recent, TimeSpan baseline, TimeSpan creationWindow);
    }
}
