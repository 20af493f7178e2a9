/*
 * Totals reports with Report's + operator, starting from an empty Report, so an empty sequence
 * yields an empty report.
 */
namespace AnalysisCluster.Shared.Reports;

public static class ReportExtensions
{
    public static Report SumReports(this IEnumerable<Report> reports)
    {
        return reports.Aggregate(new Report(), (l, r) => l + r);
    }
}
