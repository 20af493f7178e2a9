/*
 * Produces the report items that belong to one given day.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Reports.ReportItems
{
    public interface IReportItemGenerator
    {
        Task<IEnumerable<ReportItem>> GenerateReportItems(DateTime day);
    }
}
