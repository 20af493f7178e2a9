/*
 * Applies one action to every progress report and final result, changing the result object in
 * place. The methods contain no await, so the action runs synchronously, and any exception it
 * throws comes back in the returned task.
 */
using AnalysisCluster.Shared.Jobs;

namespace AnalysisCluster.Shared.ResultPostBacks;

public class TransformResultPostBack<TResult> : GenericJobResultPostBack<TResult>
    where TResult : JobResult
{
    private readonly Action<TResult> transform;

    public TransformResultPostBack(Action<TResult> transformation)
    {
        transform = transformation;
    }

    public override async Task PostProgress(TResult progress)
    {
        transform.Invoke(progress);
    }

    public override async Task PostResult(TResult result)
    {
        transform.Invoke(result);
    }
}
