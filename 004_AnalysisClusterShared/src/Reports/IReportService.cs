/*
 * Stores report items singly or in bulk and reads them back. Reads return everything, or one
 * ReportItem subtype for a single day or a start-to-end range, optionally narrowed to one
 * ServerId.
 */
using AnalysisCluster.Shared.Reports.ReportItems;
using AnalysisCluster.Shared.Worker;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Reports
{
    public interface IReportService
    {
        Task AddReport(ReportItems.ReportItem report);

        Task AddReports(IEnumerable<ReportItems.ReportItem> reportItems);

        Task<IEnumerable<TReportItem>> GetReports<TReportItem>(DateTime forDay, ServerId? serverId = null) where TReportItem : ReportItem;

        Task<IEnumerable<TReportItem>> GetReports<TReportItem>(DateTime start, DateTime end, ServerId? serverId = null) where TReportItem : ReportItem;

        Task<IEnumerable<ReportItems.ReportItem>> GetAll();
    }
}
