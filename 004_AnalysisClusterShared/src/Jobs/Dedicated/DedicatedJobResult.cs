/*
 * Empty result, posted when a dedicated session ends, that carries only its result name.
 */
using ChessFrameWork;

namespace AnalysisCluster.Shared.Jobs.Dedicated
{
    public class DedicatedJobResult : JobResult
    {
        public const string Name = nameof(DedicatedJobResult);

        public override string ResultName => Name;
    }
}
