/*
 * Holds one server's ducat totals for a day. Adding two items with + sums the three amounts field
 * by field and keeps the left operand's date, cores and server.
 */
using System.Numerics;
using AnalysisCluster.Shared.Logs;
using AnalysisCluster.Shared.Worker;

namespace AnalysisCluster.Shared.Reports.ReportItems;

public class DucatPerServerReportItem : ReportItem, IAdditionOperators<DucatPerServerReportItem, DucatPerServerReportItem, DucatPerServerReportItem>
{
    public decimal DucatsEarned { get; set; }
    public decimal DucatsRefunded { get; set; }
    public decimal DucatsInsolvent { get; set; }

    /// <summary>
    /// Example: earned 10 plus earned 2.5 gives 12.5. The DateTime, Cores and ServerId of b are
    /// dropped.
    /// </summary>
    public static DucatPerServerReportItem operator +(DucatPerServerReportItem a, DucatPerServerReportItem b)
    {
        return new DucatPerServerReportItem
        {
            DateTime = a.DateTime,
            Cores = a.Cores,
            ServerId = a.ServerId,
            DucatsEarned = a.DucatsEarned + b.DucatsEarned,
            DucatsRefunded = a.DucatsRefunded + b.DucatsRefunded,
            DucatsInsolvent = a.DucatsInsolvent + b.DucatsInsolvent,
        };
    }
}
