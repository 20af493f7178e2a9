/*
 * Holds per-server event identifier counts for a day. Adding two items with + builds the combined
 * Events through DictionaryHelpers.AddDictionaries and keeps the left operand's date and cores,
 * but not its server.
 */
using System.Numerics;
using AnalysisCluster.Shared.Logs;

namespace AnalysisCluster.Shared.Reports.ReportItems;

public class EventIdReportItem : ReportItem,IAdditionOperators<EventIdReportItem,EventIdReportItem,EventIdReportItem>
{
    public Dictionary<int, long> Events { get; set; } = new();
    public static EventIdReportItem operator +(EventIdReportItem a, EventIdReportItem b)
    {
        var result = new EventIdReportItem
        {
            DateTime = a.DateTime,
            Cores = a.Cores,
            Events = DictionaryHelpers.AddDictionaries(a.Events, b.Events)
        };
        return result;
    }
}
