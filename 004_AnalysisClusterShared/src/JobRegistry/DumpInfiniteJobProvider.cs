/*
 * Returns the same fixed infinite-analysis job on every call, for one user with two principal
 * variations, and ignores minPriority.
 */
using AnalysisCluster.Shared.Jobs.Infinite;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.JobRegistry
{
  public class DumpInfiniteJobProvider : IJobProvider
  {
    public async Task<Jobs.AAnalysisJob?> GetNext(int minPriority)
    {
      return new InfiniteAnalysisJob { FEN = "8/7p/P4Qpk/4p3/4P1qK/5PPP/8/8 w - - 0 51", MultiPV = 2, Users=1 };
    }
  }
}
