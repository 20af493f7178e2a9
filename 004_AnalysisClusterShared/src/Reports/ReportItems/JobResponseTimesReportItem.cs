/*
 * Holds three int-to-long dictionaries per server and day, for job start, deletion, and
 * deletion-before-assignment figures. Adding two items combines each dictionary with its
 * counterpart in the other operand through DictionaryHelpers.AddDictionaries. The result keeps the
 * left operand's date and cores and has no server.
 */
using System.Numerics;
using AnalysisCluster.  Shared .Logs;

namespace AnalysisCluster.Shared.Reports.ReportItems;

public class JobResponseTimesReportItem : ReportItem,IAdditionOperators<JobResponseTimesReportItem,JobResponseTimesReportItem,JobResponseTimesReportItem>
{
    public Dictionary<int, long> StartTimes { get; set; } = new();
    public Dictionary<int, long> DeleteTimes { get; set; } = new();
    public Dictionary<int, long> DeleteBeforeAssignedTimes { get; set; } = new();
    public static JobResponseTimesReportItem operator +(JobResponseTimesReportItem a, JobResponseTimesReportItem b)
    {
        var result = new JobResponseTimesReportItem
        {
            DateTime = a.DateTime,
            Cores = a.Cores,
            StartTimes = DictionaryHelpers.AddDictionaries(a.StartTimes, b.StartTimes),
            DeleteTimes = DictionaryHelpers.AddDictionaries(a.DeleteTimes, b.DeleteTimes),
            DeleteBeforeAssignedTimes = DictionaryHelpers.AddDictionaries(a.DeleteBeforeAssignedTimes, b.DeleteBeforeAssignedTimes),
        };
        return result;
    }
}
