/*
 * Builds one source item per distinct server for a day. The server list is fetched once, then each
 * server's sources are aggregated over the day window, one query at a time.
 */
using AnalysisCluster.Shared.Logs;

namespace AnalysisCluster.Shared.Reports.ReportItems;

public class SourceReportItemGenerator : IReportItemGenerator
{
    private ILogFinder _logFinder;

    public SourceReportItemGenerator(ILogFinder logFinder)
    {
        _logFinder = logFinder;
    }
    public async Task<IEnumerable<ReportItem>> GenerateReportItems(DateTime day)
    {
        var startTime = day.Date;
        var endTime = startTime.AddDays(1);
        
        var reportItems=new List<ReportItem>();
        
        var serverIds = await _logFinder.GetDistinctServerIds();

        foreach (var serverId in serverIds)
        {
            var reportItem = new SourceReportItem
            {
                DateTime = day.Date,
                ServerId = serverId
            };

            var eventId = await _logFinder.AggregateSources(
                startTime,
                endTime,
                serverId);
            // The parameterless ToDictionary throws if the aggregate repeats a source key.
            reportItem.Sources = eventId.ToDictionary();
            reportItems.Add(reportItem);
        }
        
        return reportItems;
    }
}
