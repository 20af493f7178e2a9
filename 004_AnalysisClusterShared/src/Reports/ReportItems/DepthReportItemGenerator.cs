/*
 * Builds a single depth report item for one calendar day by aggregating depths from that day's
 * midnight to the next midnight. Only the date of the given time is kept, and ServerId is left
 * null.
 */
using AnalysisCluster.Shared.Logs;
using AnalysisCluster.Shared.Worker;

namespace AnalysisCluster.Shared.Reports.ReportItems;

public class DepthReportItemGenerator : Reports.ReportItems.IReportItemGenerator
{
    private ILogFinder fs;

    public DepthReportItemGenerator(ILogFinder logFinder)
    {
        fs = logFinder;
    }

    public async Task<IEnumerable<ReportItem>> GenerateReportItems(DateTime day)
    {
        var (start, end) = (day.Date, day.Date.AddDays(1));

        var ctx = new DepthReportItem
        {
            DateTime = day.Date,
            ServerId = null,
            Depths = (await fs.AggregateDepths(start, end)).ToDictionary()
        };

        return [ctx];
    }
}
