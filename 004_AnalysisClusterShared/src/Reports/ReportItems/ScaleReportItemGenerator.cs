/*
 * Builds one scale item per distinct server for a day, fetching each server's scale values within
 * the day window in turn.
 */
using AnalysisCluster.Shared.Logs;

namespace AnalysisCluster.Shared.Reports.ReportItems;

public class ScaleReportItemGenerator : IReportItemGenerator
{
    private ILogFinder _logFinder;
   
    public ScaleReportItemGenerator(ILogFinder logFinder)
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
            var reportItem = new ScaleReportItem()
            {
                DateTime = startTime,
                ServerId = serverId,
            };

            var scales = await _logFinder.GetScaleValue(startTime, endTime, serverId);
            // The result is stored as returned, with no ToList, so the item holds whatever
            // sequence the log finder hands back.
            reportItem.Scales = scales;

            reportItems.Add(reportItem);
        }

        return reportItems;
    }
}
