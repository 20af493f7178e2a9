/*
 * Holds a server's scale values for a day. Adding two items with + joins both sequences with
 * Concat, which is deferred, so the sum reads the operands' Scales only when enumerated. It keeps
 * the left operand's date and cores.
 */
using System.Numerics;
using AnalysisCluster.Shared.Logs;

namespace AnalysisCluster.Shared.Reports.ReportItems;

public class ScaleReportItem : ReportItem, IAdditionOperators<ScaleReportItem, ScaleReportItem, ScaleReportItem>
{
    public IEnumerable<ScaleValues> Scales { get; set; } = Enumerable.Empty<ScaleValues>();

    public static ScaleReportItem operator +(ScaleReportItem a, ScaleReportItem b)
    {
        return new ScaleReportItem
        {
            DateTime = a.DateTime,
            Cores = a.Cores,
            Scales = a.Scales.Concat(b.Scales)
        };
    }
}
