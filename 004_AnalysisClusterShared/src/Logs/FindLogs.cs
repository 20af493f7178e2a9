/*
 * Mutable search filter with optional time window, event, worker, job, cores, result limit and
 * server criteria for log queries.
 */
using AnalysisCluster.Shared.Worker;
using System;

namespace AnalysisCluster.Shared.Logs
{
    public class FindLogs
    {
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public int? EventId { get; set; }
        public string WorkerName { get; set; } = string.Empty;
        public string JobId { get; set; } = string.Empty;
        /// <summary>
        /// Cores starts at 0 rather than null, unlike the other nullable criteria.
        /// </summary>
        public int? Cores { get; set; } = 0;
        public int? Limit { get; set; }
        public ServerId? ServerId { get; set; }
    }
}
