/*
 * Empty completion result for report jobs, identified by the name ReportResult.
 */
namespace AnalysisCluster.Shared.Jobs.Reports
{
    public class ReportJobResult : JobResult
    {
        public const string Name = "ReportResult";

        public override string ResultName => Name;
    }
}
