/*
 * Analysis jobs that carry a fixed repeat interval, set once through the constructor; the daily
 * and weekly variants fix it at one and seven days.
 */
using System;

namespace AnalysisCluster.Shared.Jobs.Reoccuring
{
    public class ReoccuringJob : AAnalysisJob
    {
        public TimeSpan Interval { get; private set; }
        public ReoccuringJob(TimeSpan interval)
        {
            Interval = interval;
        }      
        
    }

    public class DailyJob : ReoccuringJob
    {
        public DailyJob() : base(TimeSpan.FromDays(1))
        {

        }
    }

    public class WeeklyJob : ReoccuringJob
    {
        public WeeklyJob() : base(TimeSpan.FromDays(7))
        {

        }
    }
}
