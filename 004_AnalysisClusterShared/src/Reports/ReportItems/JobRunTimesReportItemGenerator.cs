/*
 * Builds one run time item per distinct server for a day by aggregating each server's job times
 * over the day window, querying the servers one at a time.
 */
using AnalysisCluster.Shared.Logs;

namespace AnalysisCluster.Shared.Reports.ReportItems;

public class JobRunTimesReportItemGenerator : IReportItemGenerator
{
    private ILogFinder _logFinder;
    
    public JobRunTimesReportItemGenerator(ILogFinder logFinder)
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
            var reportItem = new JobRunTimesReportItem()
            {
                DateTime = startTime,
                ServerId = serverId
            };

           // Servers come from a query with no time range, so a server idle that day still gets an
           // item holding whatever this aggregate returns.
           var runTimes =  await _logFinder.AggregateJobTimes(startTime, endTime, serverId);

           reportItem.RunTimes = runTimes.ToDictionary();

            reportItems.Add(reportItem);
        }

        return reportItems;
    }
}
