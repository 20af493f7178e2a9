/*
 * Hands out the next analysis job, selected with a minimum priority.
 */
using AnalysisCluster.Shared.Jobs;

using System.Threading.Tasks;

namespace AnalysisCluster.Shared.JobRegistry
{
    public interface IJobProvider
    {
        Task<AAnalysisJob> GetNext(int minPriority);
    }
}
