/*
 * Receivers of job progress and results. The generic form adds overloads typed to one JobResult
 * subtype. Because its parameter is contravariant, a postback for a base result type can serve a
 * derived one.
 */
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Jobs
{
    public interface IJobResultPostBack
    {
        Task PostResult(JobResult result);
        Task PostProgress(JobResult progress);
    }

    public interface IJobResultPostBack<in TResult> : IJobResultPostBack
        where TResult : JobResult
    {
        Task PostResult(TResult result);

        Task PostProgress(TResult progress);
    }
}
