/*
 * Reschedules a recurring job once its run reports a result. The job is reloaded from the registry
 * by id, moved one interval later and added back with its run state cleared. Progress reports are
 * ignored.
 */
using AnalysisCluster.Shared.Jobs;
using AnalysisCluster.Shared.Jobs.Reoccuring;
using AnalysisCluster.Shared.JobRegistry;

namespace AnalysisCluster.Shared.ResultPostBacks;

public class ReoccuringJobPostBack : IJobResultPostBack
{
    private readonly IJobRegistry jobRegistry;
    private readonly Guid jobId;

    public ReoccuringJobPostBack(IJobRegistry registry, Guid id)
    {
        jobRegistry = registry;
        jobId = id;
    }

    public Task PostProgress(JobResult progress)
    {
        return Task.CompletedTask;
    }

    public async Task PostResult(JobResult result)
    {
        var job = await jobRegistry.GetJob(jobId);
        if (job is not ReoccuringJob reoccuringJob)
            return;

        // Jobs that are not recurring, or that have no start bound, are left as they are.
        if (reoccuringJob.DontStartBefore == null)
            return;

        // Example: a start bound of T with a one-hour Interval becomes T plus one hour, counted
        // from the previous bound rather than from the current time.
        reoccuringJob.DontStartBefore = reoccuringJob.DontStartBefore.Value.Add(reoccuringJob.Interval);
        reoccuringJob.JobId = Guid.Empty;
        reoccuringJob.AssignedAt = null;
        reoccuringJob.DeletedAt = null;
        reoccuringJob.FinishedAt = null;
        reoccuringJob.CreatedAt = DateTime.UtcNow;
        reoccuringJob.UpdatedAt = DateTime.UtcNow;
        reoccuringJob.WorkedBy = "";

        await jobRegistry.AddJob(reoccuringJob);
    }
}
