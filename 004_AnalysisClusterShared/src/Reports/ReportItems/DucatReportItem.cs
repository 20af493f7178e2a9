/*
 * Holds cluster-wide ducat totals for a day. Adding two items with + sums earned, refunded and
 * insolvent amounts and keeps the left operand's date and cores.
 */
using System.Numerics;
using AnalysisCluster.Shared.Logs;

namespace AnalysisCluster.Shared.Reports.ReportItems;

public class DucatReportItem : ReportItem, IAdditionOperators<DucatReportItem, DucatReportItem, DucatReportItem>
{
    public decimal DucatsEarned { get; set; }
    public decimal DucatsRefunded { get; set; }
    public decimal DucatsInsolvent { get; set; }

    public static DucatReportItem operator +(DucatReportItem a, DucatReportItem b)
    {
        // ServerId is not copied, so a sum never carries a server.
        return new DucatReportItem
        {
            DateTime = a.DateTime,
            Cores = a.Cores,
            DucatsEarned = a.DucatsEarned + b.DucatsEarned,
            DucatsRefunded = a.DucatsRefunded + b.DucatsRefunded,
            DucatsInsolvent = a.DucatsInsolvent + b.DucatsInsolvent,
        };
    }
}
