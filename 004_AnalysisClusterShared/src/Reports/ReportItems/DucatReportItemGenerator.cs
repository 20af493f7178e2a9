/*
 * Builds exactly one report item for the day, holding the log finder's overall ducat statistics
 * and no server.
 */
using AnalysisCluster.Shared.Logs;

namespace AnalysisCluster.Shared.Reports.ReportItems;

public class DucatReportItemGenerator : IReportItemGenerator
{
    private ILogFinder _logFinder;

    public DucatReportItemGenerator(ILogFinder logFinder)
    {
        _logFinder = logFinder;
    }

    public async Task<IEnumerable<ReportItem>> GenerateReportItems(DateTime day)
    {
        var startTime = day.Date;
        var endTime = startTime.AddDays(1);

        var reportItems = new List<ReportItem>();

        var stats = await _logFinder.GetDucatStats(startTime, endTime);

        // The insolvent amount is filled from the statistics' Cancelled value, while the
        // per-server generator reads a field named Insolvent.
        var reportItem = new DucatReportItem
        {
            DateTime = day.Date,
            ServerId = null,
            DucatsEarned = stats.Earned,
            DucatsRefunded = stats.Refunded,
            DucatsInsolvent = stats.Cancelled
        };

        reportItems.Add(reportItem);

        return reportItems;
    }
}
