/*
 * Histogram of worker start durations, where the key is whole seconds and the value is how many
 * starts took that long. Adding two items with + merges the histograms through
 * DictionaryHelpers.AddDictionaries and keeps the left operand's date and cores.
 */
using System.Numerics;

namespace AnalysisCluster.Shared.Reports.ReportItems;

public class WorkerStartTimeReportItem : ReportItem, IAdditionOperators<WorkerStartTimeReportItem, WorkerStartTimeReportItem, WorkerStartTimeReportItem>
{
    public Dictionary<int, long> StartTimes { get; set; } = new();

    public static WorkerStartTimeReportItem operator +(WorkerStartTimeReportItem left, WorkerStartTimeReportItem right)
    {
        return new WorkerStartTimeReportItem
        {
            DateTime = left.DateTime,
            Cores = left.Cores,
            StartTimes = DictionaryHelpers.AddDictionaries(left.StartTimes, right.StartTimes)
        };
    }
}
