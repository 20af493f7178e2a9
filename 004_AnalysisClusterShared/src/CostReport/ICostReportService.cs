using AnalysisCluster.Shared.Database.CostReports.DBO;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.CostReport
{
    /// <summary>
    /// Stores cost reports and counts their users.
    /// </summary>
    public interface ICostReportService
    {
        Task<IEnumerable<AnalysisCluster.Shared.Database.CostReports.DBO.CostReport>> GetAll();

        Task<AnalysisCluster.Shared.Database.CostReports.DBO.CostReport> Get(Guid id);

        Task Create(AnalysisCluster.Shared.Database.CostReports.DBO.CostReport report);

        Task Update(AnalysisCluster.Shared.Database.CostReports.DBO.CostReport report);

        Task Delete(Guid id);

        /// <summary>
        /// Count distinct users across billing transactions and bill transactions in the given date range.
        /// Returns (totalUsers, premiumUsers) where premium = users with at least one PAY transaction.
        /// </summary>
        Task<(int TotalUsers, int PremiumUsers)> GetDistinctUserCounts(DateTime start, DateTime end);
    }
}
