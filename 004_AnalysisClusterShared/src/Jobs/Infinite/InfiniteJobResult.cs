/*
 * Analysis result type for infinite jobs, identified by the name InfiniteResult.
 */
namespace AnalysisCluster.Shared.Jobs.Infinite
{
    public class InfiniteJobResult : AnalysisJobResult
    {
        public const string Name = "InfiniteResult";

        public override string ResultName => Name;
    }
}
