using AnalysisCluster.Shared.Jobs;
using AnalysisCluster.Shared.Worker;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.JobRegistry
{
    /// <summary>
    /// Central queue and state store for analysis jobs: enqueue, retry, delete, progress and
    /// results, and per-team running counts.
    /// </summary>
    public interface IJobRegistry
    {
        /// <summary>
        /// Adds an new job the the registry queue.
        /// </summary>
        /// <param name="job">The job to add</param>
        /// <returns></returns>
        Task<Guid> AddJob(AAnalysisJob job);

        /// <summary>
        /// Returns a job back to the queue.
        /// It will be dequeued again by a JobProvider to give it another try.
        /// </summary>
        /// <param name="jobGuid">The id of the job to return</param>
        /// <returns></returns>
        Task ReturnJob(Guid jobGuid);

        /// <summary>
        /// Returns a job back to the queue only if its result is Faulty.
        /// Provides concurrency-safe retry logic by checking the result inside the lock.
        /// </summary>
        /// <param name="jobId">The id of the job to check and potentially return</param>
        /// <returns>True if job was returned to queue, false if it finished successfully or was already returned</returns>
        Task<bool> ReturnJobIfFaulty(Guid jobId);

        /// <summary>
        /// Deletes a job from the registry.
        /// </summary>
        /// <param name="jobGuid">The id of the job to delete</param>
        /// <returns></returns>
        Task DeleteJob(Guid jobGuid);

        /// <summary>
        /// Deletes "suicide" jobs (JobDeleteException results) up to the given maximum.
        /// Scoped by ServerId — only deletes suicides matching the given server id.
        /// </summary>
        /// <param name="max">The maximum number to delete</param>
        /// <param name="serverId">The server id to match against suicide job results</param>
        /// <returns>The number of deleted jobs</returns>
        Task<long> DeleteSuicideJobs(long max, ServerId serverId);

        /// <summary>
        /// Deletes "suicide" jobs scoped by server-group name (matches ServerId.Group from the
        /// suicide result). Used by the Duper so a host like "Cloud" — residual from
        /// the v1 ServerIdConverter — doesn't blanket-delete jobs belonging to other groups
        /// that share the same host value.
        /// </summary>
        Task<long> DeleteSuicideJobs(long max, string serverGroup);

        /// <summary>
        /// Returns the number of "suicide" jobs (JobDeleteException results) for the given server id.
        /// </summary>
        /// <param name="serverId">The server id to match against suicide job results</param>
        /// <returns>The count of suicide jobs</returns>
        Task<long> CountSuicides(ServerId serverId);

        /// <summary>
        /// Returns the number of "suicide" jobs for the given server-group name.
        /// Used by the StoppingServiceDuper to include all suicides of a group (irrespective of
        /// host/port) when deciding whether to bring up an additional worker pod.
        /// </summary>
        Task<long> CountSuicides(string serverGroup);

        /// <summary>
        /// Increments the user's job count or premium job count for the given job’s team.
        /// Previously persisted per-user; now atomically updates team-level job stats.
        /// </summary>
        /// <param name="jobId">The id of the job that was faulty</param>
        /// <param name="isPremium">True if the job is premium bnc the user has a plan</param>
        /// <returns></returns>
        Task IncrementUserCount(Guid jobId, bool isPremium);

        /// <summary>
        /// Decrements the user's job count or premium job count for the given job’s team.
        /// </summary>
        /// <param name="jobId">The id of the job that is either finished or faulty</param>
        /// <param name="isPremium">True if the job is premium bnc the user has a plan</param>
        /// <returns></returns>
        Task DecrementUserCount(Guid jobId, bool isPremium);

        /// <summary>
        /// Increments the number of running jobs for the team associated with the job.
        /// Previously keyed by slaveId in the Running document; now tracked via team-level job counts.
        /// </summary>
        /// <param name="job">The job to persist</param>
        /// <param name="isPremium">True if the job is premium bnc the user has a plan</param>
        /// <returns></returns>
        Task<Guid> IncrementRunningJob<TJob>(TJob job, bool isPremium) where TJob : AAnalysisJob;

        /// <summary>
        /// Returns the job with the given guid
        /// </summary>
        /// <param name="guid">The guid of the job</param>
        /// <returns>The job if found, null otherwise</returns>
        Task<AAnalysisJob> GetJob(Guid guid);

        /// <summary>
        /// gets multiple jobs by their ids.
        /// </summary>
        /// <param name="ids">The ids of the jobs to return</param>
        /// <returns>List of jobs or empty enumeration if none of the ids exist</returns>
        Task<IEnumerable<AAnalysisJob>> GetJobs(IEnumerable<Guid> ids);

        /// <summary>
        /// Watches the with given id.
        /// If the job is already finished, the watcher returns immediatly.
        /// </summary>
        /// <param name="jobId">The id of the job to watch</param>
        /// <param name="updateAction">This is called with the latest job after an update</param>
        /// <returns></returns>
        Task WatchJob(Guid jobId, Action<AAnalysisJob> updateAction, CancellationToken cancellationToken = default);

        /// <summary>
        /// adds a progress entry for the given job into the registry.
        /// </summary>
        /// <param name="progress">The progress to add</param>
        /// <returns></returns>
        Task AddProgress(JobResult progress);

        /// <summary>
        /// adds a result for the given job into the registry.
        /// </summary>
        /// <param name="result">The result to add</param>
        /// <returns></returns>
        Task AddResult(JobResult result);

        /// <summary>
        /// Waits until there is a valid result for the given job id.
        /// </summary>
        /// <param name="jobId">The id of the job that should finish.</param>
        /// <returns>Nothing</returns>
        Task EnsureFinished(Guid jobId);

        /// <summary>
        /// Waits until there is a valid result for the given job ids.
        /// Wait times out "some"time after the last job was finished.
        /// Results are available via GetResult and GetProgress.
        /// </summary>
        /// <param name="jobIds">The ids of the jobs that should finish.</param>
        /// <returns>Nothing</returns>
        Task EnsureFinished(IEnumerable<Guid> jobIds);

        /// <summary>
        /// gets the result for the given job
        /// </summary>
        /// <param name="jobId">The id of the job</param>
        /// <returns>The result or null if no result was found</returns>
        Task<JobResult> GetResult(Guid jobId);

        /// <summary>
        /// gets the progresses for the given job if any.
        /// </summary>
        /// <param name="jobId">The id of the job</param>
        /// <returns>All progresses</returns>
        Task<IEnumerable<JobResult>> GetProgresses(Guid jobId);

        /// <summary>
        /// get the count of all jobs per ServerId
        /// </summary>
        /// <returns>A list of count and ServerId</returns>
        Task<QueueSizeServerId> GetQueueSizeServerId();

        /// <summary>
        /// get the count of all jobs per server group (Group when first non-empty — used by the
        /// autoscaler so that pods behind the same public endpoint but different logical names
        /// share one queue entry).
        /// </summary>
        Task<QueueSizeByGroup> GetQueueSizeByGroup();

        /// <summary>
        /// Gets all jobs that have no result yet (unfinished jobs).
        /// </summary>
        /// <returns>List of unfinished jobs</returns>
        Task<IEnumerable<AAnalysisJob>> GetUnfinishedJobs();
    }
}
