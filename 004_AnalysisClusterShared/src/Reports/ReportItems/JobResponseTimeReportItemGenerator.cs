/*
 * Builds one response time item per known server for a day. For each server in turn it runs three
 * aggregations: job start times, deletion times, and deletions before assignment. Each result
 * becomes a dictionary on the item, and every item is stamped with the day's midnight.
 */
using AnalysisCluster.Shared.Logs;
using AnalysisCluster.Shared.Worker;

namespace AnalysisCluster.Shared.Reports.ReportItems;

public class JobResponseTimeReportItemGenerator : IReportItemGenerator
{
    private ILogFinder _logFinder;
    
    public JobResponseTimeReportItemGenerator(ILogFinder logFinder)
    {
     _logFinder = logFinder;   
    }
    
    public async Task<IEnumerable<ReportItem>> GenerateReportItems(DateTime day)
    {
        var startTime = day.Date;
        var endTime = startTime.AddDays(1);

        var serverIds = await _logFinder.GetDistinctServerIds();
        var reportItems = new List<ReportItem>();

        foreach (var serverId in serverIds)
        {
            var reportItem = new JobResponseTimesReportItem()
            {
                DateTime = startTime,
                ServerId = serverId
            };

            // code for aggregation
            reportItem.StartTimes = (await _logFinder.AggregateJobStartTimes(startTime, endTime, serverId)).ToDictionary();
            // The awaits run one after another, so each server costs three sequential round trips
            // to the log finder.
            reportItem.DeleteTimes = (await _logFinder.AggregateJobDeletionTimes(startTime, endTime, serverId)).ToDictionary() ;
            reportItem.DeleteBeforeAssignedTimes = (await _logFinder.AggregateJobDeletionBeforeAssignedTimes(startTime, endTime, serverId)).ToDictionary() ;

            reportItems.Add(reportItem);
        }

        return reportItems;
    }
}
