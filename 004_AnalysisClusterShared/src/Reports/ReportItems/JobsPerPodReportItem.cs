/*
 * Counts, per server and day, how many sessions finished how many jobs, and lets two such counts
 * be combined with +. The generator fetches all sessions in the day window once, groups them by
 * server in memory, and builds a histogram for each group. Only servers with sessions in the
 * window get an item.
 */
using System.Numerics;
using AnalysisCluster.Shared.Logs;

namespace AnalysisCluster.Shared.Reports.ReportItems;

public class JobsPerPodReportItem : ReportItem, IAdditionOperators<JobsPerPodReportItem, JobsPerPodReportItem, JobsPerPodReportItem>
{
    public Dictionary<int, long> JobsPerPod { get; set; } = new();

    public static JobsPerPodReportItem operator +(JobsPerPodReportItem a, JobsPerPodReportItem b)
    {
        return new JobsPerPodReportItem
        {
            DateTime = a.DateTime,
            Cores = a.Cores,
            JobsPerPod = DictionaryHelpers.AddDictionaries(a.JobsPerPod, b.JobsPerPod)
        };
    }
}

public class JobsPerPodReportItemGenerator : IReportItemGenerator
{
    private ILogFinder _logFinder;

    public JobsPerPodReportItemGenerator(ILogFinder logFinder)
    {
        _logFinder = logFinder;
    }
    
    public async Task<IEnumerable<ReportItem>> GenerateReportItems(DateTime day)
    {
        var startTime = day.Date;
        var endTime = startTime.AddDays(1);

        var sessions = await _logFinder.GetSessionsInRange(startTime, endTime);

        // GroupBy keeps sessions whose ServerId is null together under a null key, and that group
        // becomes an item with no server.
        var sessionsGroupedByServerId =
            sessions.GroupBy(s => s.ServerId);

        var reportItems = new List<ReportItem>();

        // 1 rep item for each server
        foreach (var serverSessions in sessionsGroupedByServerId)
        {
            // Maps finished job count to number of sessions. For example, sessions with 2, 2 and 5
            // finished jobs give {2: 2, 5: 1}.
            var jobsPerPod =
                serverSessions
                    .Select(session =>
                        // finishedJobs
                        session.FinishedJobs.Count)
                    .Select(count => count)
                    .GroupBy(count => count)
                    .ToDictionary(g => g.Key, g => (long)g.Count());

            var reportItem = new JobsPerPodReportItem
            {
                DateTime = day.Date,
                ServerId = serverSessions.Key,
                JobsPerPod = jobsPerPod
            };

            reportItems.Add(reportItem);
        }

        return reportItems;
    }
}
