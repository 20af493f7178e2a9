/*
 * Immutable record holding three decimal ducat totals: earned, refunded, cancelled.
 */
namespace AnalysisCluster.Shared.Logs
{
    public record DucatStats (decimal Earned, decimal Refunded, decimal Cancelled);
}
