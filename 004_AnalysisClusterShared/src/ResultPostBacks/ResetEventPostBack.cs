/*
 * Signals a ManualResetEvent when the final result arrives, so a thread waiting on it can
 * continue. Progress is ignored, and the event stays signaled until it is reset.
 */
using AnalysisCluster.Shared.Jobs;

namespace AnalysisCluster.Shared.ResultPostBacks;

public class ResetEventPostBack : IJobResultPostBack
{
    private readonly ManualResetEvent resetEvent;

    public ResetEventPostBack(ManualResetEvent manualResetEvent)
    {
        resetEvent = manualResetEvent;
    }

    public async Task PostProgress(JobResult progress)
    {
    }

    public async Task PostResult(JobResult result)
    {
        resetEvent.Set();
    }
}
