/*
 * Pairs worked and alive seconds with their ratio, which the constructor computes once. Adding two
 * instances sums both kinds of seconds and recomputes the ratio.
 */
namespace AnalysisCluster.Shared.Reports;

public class WorkTimeRatio
{
    public WorkTimeRatio() : this(0, 0)
    {
    }

    public WorkTimeRatio(double worked, double alive)
    {
        WorkedSeconds = worked;
        AliveSeconds = alive;
        // With zero alive seconds, Ratio stays 0 instead of dividing by zero. Setting the seconds
        // later does not update Ratio.
        if (AliveSeconds != 0)
            Ratio = worked / alive;
    }

    public static WorkTimeRatio operator +(WorkTimeRatio left, WorkTimeRatio right)
    {
        return new WorkTimeRatio(left.WorkedSeconds + right.WorkedSeconds,
            left.AliveSeconds + right.AliveSeconds);
    }

    public double WorkedSeconds { get; set; }
    public double AliveSeconds { get; set; }
    public double Ratio { get; set; }
}
