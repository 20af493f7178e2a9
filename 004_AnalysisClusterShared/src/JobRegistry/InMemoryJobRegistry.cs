/*
 * Keeps analysis jobs in process memory, keyed by a Guid assigned when the job is added. Workers
 * take jobs through GetNext, which stamps AssignedAt so that a job is handed out only once until
 * ReturnJob clears it. Progress and results are stored per job and forwarded to every registered
 * postback. Watchers subscribe to a job's Updated event and wait on its Ended task, which
 * AddResult or DeleteJob completes.
 */
using AnalysisCluster.Shared.Billing;
using AnalysisCluster.Shared.Jobs;
using AnalysisCluster.Shared.Worker;
using System.Collections.Concurrent;

namespace AnalysisCluster.Shared.JobRegistry;

public class InMemoryJobRegistry(IEnumerable<IJobResultPostBack> jobResultPostBacks) : IJobRegistry, IJobProvider
{
    /// <summary>
    /// Holds one job together with its result, its progress list and its assignment time.
    /// </summary>
    private class JobValue
    {
        public AAnalysisJob? Job { get; set; }
        public JobResult? Result { get; set; }
        public DateTime? AssignedAt { get; set; }
        public ICollection<JobResult> Progresses { get; set; } = [];
        /// <summary>
        /// Completed when the job gets its result or is deleted.
        /// </summary>
        public TaskCompletionSource Ended { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
        public event Action<AAnalysisJob>? Updated;

        /// <summary>
        /// Passes watchers the job object itself, so they see its current fields rather than a
        /// snapshot.
        /// </summary>
        public void Update()
        {
            if (Job is not null) Updated?.Invoke(Job);
        }
    }

    private IEnumerable<IJobResultPostBack> postBacks = jobResultPostBacks;
    private ConcurrentDictionary<Guid, JobValue> jobs = [];
    private readonly IJobProvider dumpProvider = new DumpJobProvider();

    public async Task<Guid> AddJob(AAnalysisJob job)
    {
        Guid newGuid = Guid.NewGuid();
        // The caller's object is stored by reference and its JobId is overwritten, so later
        // changes to that object show up in the registry.
        job.JobId = newGuid;
        JobValue jobValue = new()
        {
            Job = job
        };
        jobs[newGuid] = jobValue;
        return newGuid;
    }

    public async Task AddProgress(JobResult progress)
    {
        // Progress for an unknown job is dropped and never reaches the postbacks.
        if (!jobs.ContainsKey(progress.JobId))
        {
            return;
        }

        // Progress entries are kept in arrival order and never raise Updated.
        jobs[progress.JobId].Progresses.Add(progress);
        foreach(var postBack in postBacks)
        {
            postBack.PostProgress(progress);
        }
    }

    public async Task AddResult(JobResult result)
    {
        if (!jobs.ContainsKey(result.JobId))
        {
            return;
        }

        var jobValue = jobs[result.JobId];
        jobValue.Result = result;
        // If a second result arrives, FinishedAt keeps its first value while Result is replaced by
        // the newer one.
        if (jobValue.Job is not null) jobValue.Job.FinishedAt ??= DateTime.UtcNow;
        jobValue.Update();
        // TrySetResult ignores repeat calls. Continuations run asynchronously, so watchers waiting
        // on Ended do not run inline on this thread.
        jobValue.Ended.TrySetResult();
        foreach (var postBack in postBacks)
        {
            postBack.PostResult(result);
        }
    }

    public async Task<AAnalysisJob?> GetJob(Guid guid)
    {
        return jobs.GetValueOrDefault(guid)?.Job;
    }

    public async Task<IEnumerable<JobResult>> GetProgresses(Guid jobId)
    {
        if (!jobs.TryGetValue(jobId, out var job))
        {
            return [];
        }

        // Returns the live collection, so progress added later appears in it.
        return job.Progresses;
    }

    public async Task<JobResult?> GetResult(Guid jobId)
    {
        if (!jobs.TryGetValue(jobId, out var job))
        {
            return null;
        }
        
        return job.Result;
    }

    public async Task<AAnalysisJob?> GetNext(int minPriority)
    {
        // minPriority is not used. The first unassigned, undeleted entry is chosen in the
        // dictionary's enumeration order, which is not guaranteed to be insertion order.
        var kv = jobs.FirstOrDefault(kv => kv.Value.AssignedAt == null && kv.Value.Job?.IsDeleted != true);
        if (kv.Value == null)
        {
            // When nothing is available, NullJob.Instance is returned rather than null.
            return NullJob.Instance;
        }
        kv.Value.AssignedAt = DateTime.UtcNow;
        return kv.Value.Job;
    }

    public Task<QueueSizeServerId> GetQueueSizeServerId()
    {
        throw new NotImplementedException();
    }

    public Task<QueueSizeByGroup> GetQueueSizeByGroup()
    {
        throw new NotImplementedException();
    }

    public Task IncrementUserCount(Guid jobId, bool isPremium)
    {
        throw new NotImplementedException();
    }

    public Task DecrementUserCount(Guid jobId, bool isPremium)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Clears the assignment, so GetNext hands the job out again.
    /// </summary>
    public async Task ReturnJob(Guid jobGuid)
    {
        if (jobs.TryGetValue(jobGuid, out var jobValue))
        {
            // Unknown IDs are ignored. For a known job, watchers are notified even though the job
            // object itself is unchanged.
            jobValue.AssignedAt = null;
            jobValue.Update();
        }
    }

    /// <summary>
    /// Marks the job deleted; GetJob still returns it, with IsDeleted set, and watchers see it.
    /// </summary>
    public async Task DeleteJob(Guid jobGuid)
    {
        if (jobs.TryGetValue(jobGuid, out var jobValue) && jobValue.Job is not null)
        {
            // A repeat delete keeps the first DeletedAt, and Ended completes only once.
            jobValue.Job.DeletedAt ??= DateTime.UtcNow;
            jobValue.Update();
            jobValue.Ended.TrySetResult();
        }
    }

    public async Task WatchJob(Guid jobId, Action<AAnalysisJob> updateAction, CancellationToken cancellationToken = default)
    {
        // For an unknown job the method returns at once, without subscribing.
        if (!jobs.TryGetValue(jobId, out var jobValue))
        {
            return;
        }
        jobValue.Updated += updateAction;
        try
        {
            // Returns immediately if the job has already ended. Cancellation ends the wait
            // quietly, and the handler is removed in every case.
            await jobValue.Ended.Task.WaitAsync(cancellationToken);
        }
        catch (OperationCanceledException) { }
        finally
        {
            jobValue.Updated -= updateAction;
        }
    }

    public Task<Guid> IncrementRunningJob<TJob>(TJob job, bool isPremium) where TJob : AAnalysisJob
    {
        throw new NotImplementedException();
    }

    public async Task EnsureFinished(Guid jobId)
    {
        if (jobs.TryGetValue(jobId, out var jobValue))
        {
            // Waits with no timeout; an unknown ID returns at once.
            await jobValue.Ended.Task;
        }
    }
    public Task<IEnumerable<AAnalysisJob>> GetUnfinishedJobs()
    {
        throw new NotImplementedException();
    }

    public Task<bool> ReturnJobIfFaulty(Guid jobId)
    {
        throw new NotImplementedException();
    }

    public Task<IEnumerable<AAnalysisJob>> GetJobs(IEnumerable<Guid> ids)
    {
        throw new NotImplementedException();
    }

    public Task EnsureFinished(IEnumerable<Guid> jobIds)
    {
        // Finishes when every listed job has ended.
        return Task.WhenAll(jobIds.Select(EnsureFinished));
    }

    public Task<long> CountSuicides(ServerId serverId)
    {
        throw new NotImplementedException();
    }

    public Task<long> CountSuicides(string serverGroup)
    {
        throw new NotImplementedException();
    }

    public Task<long> DeleteSuicideJobs(long max, ServerId serverId)
    {
        throw new NotImplementedException();
    }
    public Task<long> DeleteSuicideJobs(long max, string serverGroup)
    {
        throw new NotImplementedException();
    }
}
