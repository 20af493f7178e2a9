/*
 * Writes each analysis job result, both progress updates and the final result, into the injected
 * analysis cache. It calls AddAnalysis with the result's FEN, multiPV count, line info and engine
 * name.
 */
using System;
using System.Threading.Tasks;

using AnalysisCluster.Shared.Jobs;

namespace AnalysisCluster.Shared.AnalysisCache
{
    public class AnalysisCacheResultListener : GenericJobResultPostBack<AnalysisJobResult>
    {
        private readonly IAnalysisCache analysisCache;

        public AnalysisCacheResultListener(IAnalysisCache cache)
        {
            analysisCache = cache;
        }

        /// <summary>
        /// Progress is cached too, so partial lines are stored before the job ends. A failing
        /// AddAnalysis propagates to the caller.
        /// </summary>
        public override async Task PostProgress(AnalysisJobResult progress)
        {
            await analysisCache.AddAnalysis(progress.FEN, progress.MultiPVS, progress.LineInfo, progress.EngineName);
        }

        public override async Task PostResult(AnalysisJobResult result)
        {
            await analysisCache.AddAnalysis(result.FEN, result.MultiPVS, result.LineInfo, result.EngineName);
        }
    }
}
