/*
 * Record pairing pod deletions by the scaler with all pods that died.
 */
namespace AnalysisCluster.Shared.Logs
{
    public record PodDeletionStats(int ByScaler, int TotalDied);
}
