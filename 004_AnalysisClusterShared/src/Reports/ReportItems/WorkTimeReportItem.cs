/*
 * Holds a server's work time ratio for a day. Adding two items with + relies on WorkTimeRatio's
 * own addition operator and keeps the left operand's date and cores, but no server.
 */
using System.Numerics;
using AnalysisCluster.Shared.Logs;

namespace AnalysisCluster.Shared.Reports.ReportItems;

public class WorkTimeReportItem : ReportItem, IAdditionOperators<WorkTimeReportItem, WorkTimeReportItem, WorkTimeReportItem>
{
    public WorkTimeRatio WorkTimeRatio { get; set; } = new();

    public static WorkTimeReportItem operator +(WorkTimeReportItem left, WorkTimeReportItem right)
    {
        return new WorkTimeReportItem
        {
            DateTime = left.DateTime,
            Cores = left.Cores,
            WorkTimeRatio = left.WorkTimeRatio + right.WorkTimeRatio,
        };
    }
}
