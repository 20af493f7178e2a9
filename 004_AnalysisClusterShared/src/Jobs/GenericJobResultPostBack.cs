/*
 * Bridges untyped JobResult posts to typed implementations: the non-generic methods forward only
 * results of type TResult and drop any other type silently, completing without posting anything.
 */
namespace AnalysisCluster.Shared.Jobs
{
    public abstract class GenericJobResultPostBack<TResult> : IJobResultPostBack<TResult>, IJobResultPostBack where TResult : JobResult
    {
        public abstract Task PostProgress(TResult progress);
        public abstract Task PostResult(TResult result);

        public async Task PostProgress(JobResult progress)
        {
            if (progress is TResult result)
            {
                await PostProgress(result);
            }
        }

        public async Task PostResult(JobResult result)
        {
            if (result is TResult jobResult)
            {
                await PostResult(jobResult);
            }
        }
    }
}
