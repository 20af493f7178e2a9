/*
 * Carries per-server decimal totals earned, refunded and insolvent, keyed by a server id string.
 */
namespace AnalysisCluster.Shared.Logs
{
    public record DucatStatsPerServer(string ServerId, decimal Earned, decimal Refunded, decimal Insolvent);
}
