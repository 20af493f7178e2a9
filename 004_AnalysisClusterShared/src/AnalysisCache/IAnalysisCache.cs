using ChessFrameWork;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.AnalysisCache
{
    /// <summary>
    /// Cache of engine lines keyed by position FEN; lookups filter by minimum depth and multiPV
    /// count.
    /// </summary>
    public interface IAnalysisCache
    {
        /// <summary>
        /// nPvs records how many lines the search ran with, so a lookup can reject entries made
        /// with a lower multiPV than it asks for.
        /// </summary>
        Task AddAnalysis(string fen, int nPvs, EngineSearchInfo pvs, string engineName);
        Task<IEnumerable<EngineSearchInfo>> GetBestAnalysis(string fen, int minDepth, int minMultiPv);

        /// <summary>
        /// Serving-path cache lookup for UCI "go" jobs (&lt;see cref="AnalysisCluster.Shared.Jobs.UciGoAnalysisJob"/&gt;).
        /// A hit requires a 100%-complete search: multiPV AND depth AND nodes AND time, on the exact same
        /// position. Returns the result(s) in descending multiPV order (best line first). Default
        /// implementation is a no-op (empty) so test doubles need not override it yet.
        /// </summary>
        Task<IEnumerable<EngineSearchInfo>> GetBestAnalysisForGo(string fen, string engineName, int minDepth, long minTimeMs, long minNodes, int minMultiPv)
            => Task.FromResult(Enumerable.Empty<EngineSearchInfo>());

        /// <summary>
        /// Counts stored entries, used for monitoring.
        /// </summary>
        Task<long> Count();

        /// <summary>
        /// Flushes all pending analysis cache entries to persistent storage.
        /// Called during graceful shutdown to ensure analysis is persisted before process exit.
        /// Default implementation is a no-op.
        /// </summary>
        Task FlushAll()
        {
            // No-op for implementations that write straight through and have nothing buffered.
            return Task.CompletedTask;
        }
    }
}
