/*
 * Holds the shared state of one analysis job: its id, priority, source, assigned worker, lifecycle
 * timestamps, worker-selection criteria and user counts. Status is read from which timestamps are
 * set rather than from a separate field. So IsDeleted and IsFinished simply test DeletedAt and
 * FinishedAt. JobWorkerSelectorValues carries concrete values under the same names as the
 * selector's optional criteria, plus a core count.
 */
using System;
using AnalysisCluster.Shared.Worker;

namespace AnalysisCluster.Shared.Jobs
{
    public class AAnalysisJob
    {
        /// <summary>
        /// JobConverter reads a "Name" property to choose the concrete job type, so subclasses
        /// override this with their own name.
        /// </summary>
        public virtual string Name { get; } = string.Empty;

        public Guid JobId { get; set; } = Guid.NewGuid();
        public JobPriority JobPriority { get; set; } = JobPriority.LOWEST;
        public string Source { get; set; } = string.Empty;

        public string WorkedBy { get; set; } = string.Empty;

        public DateTime CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public DateTime? AssignedAt { get; set; }
        public DateTime? FinishedAt { get; set; }
        public DateTime? DeletedAt { get; set; }

        public DateTime? DontStartBefore { get; set; }

        public JobWorkerSelector Selector { get; set; } = new JobWorkerSelector();


        public int Users { get; set; }
        public int PremiumUsers { get; set; }

        public int TotalUsers => Users + PremiumUsers;

        public bool IsDeleted => DeletedAt.HasValue;

        public bool IsFinished => FinishedAt.HasValue;

        /// <summary>
        /// The span is measured against UtcNow, so CreatedAt must hold a UTC time for it to be
        /// right.
        /// </summary>
        public TimeSpan TimeSinceCreation => DateTime.UtcNow - CreatedAt;

        /// <summary>
        /// The result is negative while DontStartBefore is still ahead: set ten minutes ahead, it
        /// returns about minus ten minutes. Without it, the result is the age since creation.
        /// </summary>
        public TimeSpan TimeToStart()
        {
            if (DontStartBefore is not null)
                return DateTime.UtcNow - DontStartBefore.Value;
            else
                return TimeSinceCreation;
        }
    }

    public class JobWorkerSelector
    {
        public string? WorkerName { get; set; }
        public int? MinMinutesRunning { get; set; }
        public int? MaxMinutesRunning { get; set; }
        public string? Version { get; set; }
        public ServerId? ServerId { get; set; }
        public string? ServerGroup { get; set; }
    }

    public record JobWorkerSelectorValues(string WorkerName, int Cores, int MinutesRunning, string? Version, ServerId ServerId, string? ServerGroup = null);
}
