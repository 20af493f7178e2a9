/*
 * Counts queued jobs as urgent and not-so-urgent.
 */
namespace AnalysisCluster.Shared.JobRegistry;

public class QueueSizeItem
{
    public int Urgent { get; set; }
    public int NotSoUrgent { get; set; }

    public long TotalJobs => Urgent + NotSoUrgent;

    /// <summary>
    /// Adding returns a new item holding the summed counts; both operands stay unchanged.
    /// </summary>
    public static QueueSizeItem operator +(QueueSizeItem a, QueueSizeItem b) 
        => new()
            {
                Urgent = a.Urgent + b.Urgent,
                NotSoUrgent = a.NotSoUrgent + b.NotSoUrgent
            };
}
