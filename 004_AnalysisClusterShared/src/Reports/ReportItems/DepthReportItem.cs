/*
 * Carries depth totals for one report item. Adding two items sums their Depths key by key and
 * keeps DateTime and Cores from the left operand, ignoring those of the right one.
 */
using System.Numerics;

namespace AnalysisCluster.Shared.Reports.ReportItems;

public class DepthReportItem : ReportItem, IAdditionOperators<DepthReportItem, DepthReportItem, DepthReportItem>
{
    public static DepthReportItem operator +(DepthReportItem a, DepthReportItem b)
    {
        return new DepthReportItem
        {
            DateTime = a.DateTime,
            Cores = a.Cores,
            Depths = DictionaryHelpers.AddDictionaries(a.Depths, b.Depths)
        };
    }

    public Dictionary<int, long> Depths { get; set; } = [];
}
