/*
 * Measures how long workers took to start on a given day and buckets the durations per server. It
 * loads up to a million logs with event id 5002 in the day window. For each one it queries the
 * logs with event id 1009 for the same worker name, pairs it with the earliest such log at or
 * after it, and counts the gap in whole seconds. Pairs with no match or a gap over an hour are
 * skipped.
 */
using AnalysisCluster.Shared.Logs;
using AnalysisCluster.Shared.Worker;

namespace AnalysisCluster.Shared.Reports.ReportItems;

public class WorkerStartTimeReportItemGenerator : IReportItemGenerator
{
    private ILogFinder _logFinder;

    public WorkerStartTimeReportItemGenerator(ILogFinder logFinder)
    {
        _logFinder = logFinder;
    }
    public async Task<IEnumerable<ReportItem>> GenerateReportItems(DateTime day)
    {
        var startTime = day.Date;
        var summaryTime = startTime.AddDays(1);
        
        var reportItems= new List<ReportItem>();
        var reportDict = new Dictionary<ServerId, WorkerStartTimeReportItem>();

        var workerStarts =  await _logFinder.FindLogs(new FindLogs
        {
            EventId = 5002,
            StartTime = startTime,
            EndTime = summaryTime,
            Limit = 1000000,
        });

        foreach (var createLog in workerStarts)
        {
            var slurmWorkerName = createLog.Properties.WorkerName;
            // No time range or limit is set here, so the lookup spans all logs of that worker,
            // with one query per start log.
            var finishedLogs = await _logFinder.FindLogs( new FindLogs
            {
                WorkerName = slurmWorkerName,
                EventId = 1009,
            });
            if (!finishedLogs.Any()) continue;

            var createTime = createLog.TimeStamp;

            var end = finishedLogs
                .Where(sl => sl.TimeStamp >= createTime)
                .OrderBy(sl => sl.TimeStamp)
                .FirstOrDefault();

            if (end is null)
            {
                continue;
            }
            
            // The cast truncates, so a gap of 90.9 seconds counts as 90.
            var seconds = (int)(end.TimeStamp - createTime).TotalSeconds;

            // ignore invalid times as the difference can be negative
            if(seconds<0) continue;
            
            if (seconds>3600) continue;

            if (!reportDict.ContainsKey(createLog.Properties.ServerId ?? ServerId.Empty))
            {
                // The entry is keyed by the start log's server, with null mapped to
                // ServerId.Empty. Its ServerId and Cores, however, come from the end log of the
                // first pair seen for that key.
                reportDict[createLog.Properties.ServerId ?? ServerId.Empty] = new WorkerStartTimeReportItem
                {
                    DateTime = startTime,
                    ServerId = end.Properties.ServerId,
                    Cores = end.Properties.Cores
                };
            }

            var reportItem = reportDict[createLog.Properties.ServerId ?? ServerId.Empty];
            if (!reportItem.StartTimes.ContainsKey(seconds))
            {
                reportItem.StartTimes[seconds] = 0;
            }

            reportItem.StartTimes[seconds] += 1;
        }

        return reportDict.Values;
    }
}
