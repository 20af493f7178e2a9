/*
 * Cancels the supplied token source when a job result arrives and ignores progress reports. Cancel
 * runs on a thread-pool task, so PostResult returns at once instead of waiting for the token's
 * callbacks.
 */
using AnalysisCluster.Shared.Jobs;

namespace AnalysisCluster.Shared.ResultPostBacks;

public class CancelTokenPostBack : IJobResultPostBack
{
    private readonly CancellationTokenSource cancellationTokenSource;

    public CancelTokenPostBack(CancellationTokenSource ctSource)
    {
        this.cancellationTokenSource = ctSource;
    }

    public async Task PostProgress(JobResult progress)
    {
        // Ignore progress
    }

    public Task PostResult(JobResult result)
    {
        // Cancel in a separate task
        _ = Task.Run(() => cancellationTokenSource.Cancel());
        return Task.CompletedTask;
    }
}
