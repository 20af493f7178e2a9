/*
 * Builds one work-time ratio report item per server for a calendar day from worker sessions
 * fetched through the injected log finder. Sessions are grouped by server. For each server, the
 * session durations are summed as available time and the seconds of finished jobs as used time.
 * Only sessions with a duration are counted.
 */
using AnalysisCluster.Shared.Logs;
using AnalysisCluster.Shared.Worker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Reports.ReportItems
{
    public class WorkTimeReportItemGenerator : IReportItemGenerator
    {
        private readonly ILogFinder logFinder;

        public WorkTimeReportItemGenerator(ILogFinder logFinder)
        {
            this.logFinder = logFinder;
        }

        public async Task<IEnumerable<ReportItem>> GenerateReportItems(DateTime day)
        {
            // Date drops the time of day, so the range runs from midnight to the next midnight.
            // The emitted items still carry the day value as it was passed in.
            DateTime startTime = day.Date;
            DateTime endTime = startTime.AddDays(1);
            IEnumerable<WorkerSession> sessions = await logFinder.GetSessionsInRange(startTime, endTime);
            List<ReportItem> result = new List<ReportItem>();
            // Sessions without a server share one group whose key is null, hence the
            // null-conditional access below.
            IEnumerable<IGrouping<ServerId?, WorkerSession>> grouped = sessions.GroupBy(s => s.ServerId);
            foreach (var group in grouped)
            {
                double total = 0, duration = 0;
                foreach (var item in group)
                {
                    if (item.Duration is not null)
                    {
                        double theDuration = item.Duration.Value.TotalSeconds;
                        double totalHours = theDuration / 3600;
                        // On hetzner servers each session counts as whole hours rounded up: 1.2 h
                        // becomes 2 h, i.e. 7200 seconds.
                        if (group.Key?.CloudProvider == "hetzner")
                        {
                            theDuration = Math.Round(totalHours, MidpointRounding.ToPositiveInfinity) * 3600;
                        }
                        double allTime = item.FinishedJobs.Sum(lm => lm.Properties.Seconds);
                        total += theDuration;
                        duration += allTime;
                    }
                }
                // A server whose sessions all lack a duration, or sum to zero, gets no item.
                if (total >0)
                {
                    result.Add(new WorkTimeReportItem
                    {
                        DateTime = day,
                        ServerId = group.Key,
                        WorkTimeRatio = new WorkTimeRatio(duration, total)
                    });
                }
            }
            return result;
        }
    }
}
