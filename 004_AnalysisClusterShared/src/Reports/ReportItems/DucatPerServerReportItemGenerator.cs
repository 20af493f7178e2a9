/*
 * Turns the log finder's per-server ducat statistics for one calendar day into report items. It
 * makes one item for each returned statistics entry and stamps each with the day's midnight. The
 * server identifier arrives as a string and is parsed into a ServerId where possible.
 */
using AnalysisCluster.Shared.Logs;
using AnalysisCluster.Shared.Worker;

namespace AnalysisCluster.Shared.Reports.ReportItems;

/// <summary>
/// Generates <see cref="DucatPerServerReportItem"/> entries for each server.
/// </summary>
public class DucatPerServerReportItemGenerator : IReportItemGenerator
{
    private ILogFinder _logFinder;

    /// <summary>
    /// Creates a new instance of the <see cref="DucatPerServerReportItemGenerator"/>.
    /// </summary>
    /// <param name="logFinder">The log finder.</param>
    public DucatPerServerReportItemGenerator(ILogFinder logFinder)
    {
        _logFinder = logFinder;
    }

    /// <inheritdoc/>
    public async Task<IEnumerable<ReportItem>> GenerateReportItems(DateTime day)
    {
        // Only the date part of day is used, so an input at 15:30 gives a window from that
        // midnight to the next.
        var startTime = day.Date;
        var endTime = startTime.AddDays(1);

        var allStats = await _logFinder.GetDucatStatsPerServer(startTime, endTime);

        return allStats
            .Select(stats =>
            {
                // Stays null when the string is null, empty or fails to parse, so such entries are
                // still reported, only without a server.
                ServerId? serverId = null;

                if (!string.IsNullOrEmpty(stats.ServerId))
                {
                    serverId = ServerId.TryParse(stats.ServerId, out var parsed)
                        ? parsed
                        : null;
                }

                return new DucatPerServerReportItem
                {
                    DateTime = day.Date,
                    ServerId = serverId,
                    DucatsEarned = stats.Earned,
                    DucatsRefunded = stats.Refunded,
                    DucatsInsolvent = stats.Insolvent,
                };
            })
            .ToList();
    }
}
