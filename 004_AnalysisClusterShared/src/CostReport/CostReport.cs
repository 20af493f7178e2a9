namespace AnalysisCluster.Shared.Database.CostReports.DBO
{
    using System;

    /// <summary>
    /// A stored cost report over a date range, with the user counts of that range.
    /// </summary>
    public class CostReport
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public decimal Cost { get; set; }

        public int TotalUsers { get; set; }

        public int PremiumUsers { get; set; }
    }
}
