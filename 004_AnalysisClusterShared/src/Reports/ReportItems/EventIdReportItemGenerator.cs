/*
 * Produces one event identifier item per server for a day. It first asks the log finder for the
 * distinct server ids, then aggregates each server's event ids within the day window, one server
 * at a time.
 */
using AnalysisCluster.Shared.Logs;

namespace AnalysisCluster.Shared.Reports.ReportItems;

public class EventIdReportItemGenerator : IReportItemGenerator
{
    private ILogFinder _logFinder;

    public EventIdReportItemGenerator( ILogFinder logFinder)
    {
        _logFinder = logFinder;
    }
    
    public async Task<IEnumerable<ReportItem>> GenerateReportItems(DateTime day)
    {
        var startTime = day.Date;
        var endTime = startTime.AddDays(1);
        
        var reportItems=new List<ReportItem>();
        
        // This call takes no time range, so the server list is not narrowed to the day.
        var serverIds = await _logFinder.GetDistinctServerIds();

        foreach (var serverId in serverIds)
        {
            var reportItem = new EventIdReportItem
            {
                DateTime = day.Date,
                ServerId = serverId
            };

            var eventIds = await _logFinder.AggregateEventIds(
                startTime,
                endTime,
                serverId);

            // The parameterless ToDictionary throws if the aggregate repeats a key.
            reportItem.Events =  eventIds.ToDictionary();
            reportItems.Add(reportItem);
        }
        
        return reportItems;
    }
}
