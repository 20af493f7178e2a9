/*
 * Holds per-server counts keyed by source string for a day. Adding two items with + merges them
 * through DictionaryHelpers.AddDictionaries, keeps the left operand's date and cores, and drops
 * the server.
 */
using System.Numerics;
using AnalysisCluster.Shared.Logs;

namespace AnalysisCluster.Shared.Reports.ReportItems;

public class SourceReportItem : ReportItem,IAdditionOperators<SourceReportItem,SourceReportItem,SourceReportItem>
{
    public Dictionary<string, long> Sources { get; set; } = new();

    public static SourceReportItem operator +(SourceReportItem a, SourceReportItem b)
    {
        var result = new SourceReportItem
        {
            DateTime = a.DateTime,
            Cores = a.Cores,
            Sources = DictionaryHelpers.AddDictionaries(a.Sources, b.Sources),
        };
        return result;
    }
}
