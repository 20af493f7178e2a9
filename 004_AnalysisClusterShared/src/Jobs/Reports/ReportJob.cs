/*
 * Daily job named Report whose handler generates the previous day's report items.
 */
using AnalysisCluster.Shared.Jobs.Reoccuring;

namespace AnalysisCluster.Shared.Jobs.Reports
{
    public class ReportJob : DailyJob
    {
        public const string JobName = "Report";

        public override string Name => JobName;
    }

}
