/*
 * Holds a per-server run time dictionary for a day. Adding two items with + combines the two
 * RunTimes through DictionaryHelpers.AddDictionaries, keeps the left operand's date and cores, and
 * drops the server.
 */
using System.Numerics;
using AnalysisCluster.Shared.Logs;

namespace AnalysisCluster.Shared.Reports.ReportItems;

public class JobRunTimesReportItem : ReportItem, IAdditionOperators<JobRunTimesReportItem, JobRunTimesReportItem, JobRunTimesReportItem>
{
    public Dictionary<int, long> RunTimes { get; set; } = new();

    public static JobRunTimesReportItem operator +(JobRunTimesReportItem a, JobRunTimesReportItem b)
    {
        return new JobRunTimesReportItem
        {
            DateTime = a.DateTime,
            Cores = a.Cores,
            RunTimes = DictionaryHelpers.AddDictionaries(a.RunTimes, b.RunTimes)
        };
    }
}
