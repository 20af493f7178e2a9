/*
 * Query side over stored logs and worker sessions. Most aggregations take an optional start and
 * end plus an optional ServerId, and return GroupCount buckets for event ids, job times, depths,
 * start and deletion times, sources and jobs per pod. The remaining methods return scale values,
 * pod deletion stats, ducat stats in total and per server, the distinct server ids seen, and
 * worker sessions by time range or by worker name.
 */
using AnalysisCluster.Shared.Worker;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Logs
{
    public interface ILogFinder
    {
        Task<IEnumerable<LogMessage>> FindLogs(FindLogs findLogs);

        Task<IEnumerable<GroupCount>> AggregateEventIds(DateTime? start, DateTime? end, ServerId? serverId = null);

        Task<IEnumerable<GroupCount>> AggregateJobTimes(DateTime? start = null, DateTime? end = null, ServerId? serverId = null);

        /// <summary>
        /// Takes no ServerId, so depths can only be narrowed by the time range.
        /// </summary>
        Task<IEnumerable<GroupCount>> AggregateDepths(DateTime? start = null, DateTime? end = null);

        Task<IEnumerable<GroupCount>> AggregateJobStartTimes(DateTime? start, DateTime? end, ServerId? serverId = null);

        Task<IEnumerable<GroupCount>> AggregateJobDeletionTimes(DateTime? start, DateTime? end, ServerId? serverId = null);

        Task<IEnumerable<GroupCount>> AggregateJobDeletionBeforeAssignedTimes(DateTime? start, DateTime? end, ServerId? serverId = null);

        Task<IEnumerable<GroupCount<string>>> AggregateSources(DateTime? start, DateTime? end, ServerId? serverId = null);

        Task<IEnumerable<ScaleValues>> GetScaleValue(DateTime? start, DateTime? end, ServerId? serverId = null);

        Task<IEnumerable<GroupCount>> AggregateJobsPerPod(DateTime? start, DateTime? end, ServerId? serverId = null);

        Task<PodDeletionStats> GetPodDeletionStats(DateTime? start, DateTime? end, ServerId? serverId = null);

        Task<DucatStats> GetDucatStats(DateTime? start, DateTime? end);

        /// <summary>
        /// Pivot of ducat stats per <see cref="ServerId"/> (Host:Port),
        /// not slave event sources. Rows: Credits, Debts, Count, Duration, and premium/standard/total job breakdowns.
        /// </summary>
        Task<IEnumerable<DucatStatsPerServer>> GetDucatStatsPerServer(DateTime? start, DateTime? end);

        /// <summary>
        /// The element type is nullable, so the sequence may contain null entries.
        /// </summary>
        Task<IEnumerable<ServerId?>> GetDistinctServerIds();

        /// <summary>
        /// Both bounds are required here, unlike the optional ones on the aggregations.
        /// </summary>
        Task<IEnumerable<WorkerSession>> GetSessionsInRange(DateTime startTime, DateTime endTime, ServerId? serverId = null);
        Task<IEnumerable<WorkerSession>> GetSessionsForWorker(string workerName);
    }
}
