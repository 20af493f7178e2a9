/*
 * Forwards each progress report to the job registry's AddProgress and each final result to
 * AddResult. It awaits the registry call, so registry exceptions reach the caller.
 */
using AnalysisCluster.Shared.Jobs;
using AnalysisCluster.Shared.JobRegistry;

namespace AnalysisCluster.Shared.ResultPostBacks;

public class JobRegistryResultPostBack : IJobResultPostBack
{
    private IJobRegistry jobRegistry;

    public JobRegistryResultPostBack(IJobRegistry registry)
    {
        jobRegistry = registry;
    }

    public async Task PostProgress(JobResult progress)
    {
        await jobRegistry.AddProgress(progress);
    }

    public async Task PostResult(JobResult result)
    {
        await jobRegistry.AddResult(result);
    }
}
