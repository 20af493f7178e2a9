/*
 * Detector for hosts without eviction detection: every check completes immediately with no notice.
 */
namespace AnalysisCluster.Shared.SpotEviction;

public class NullSpotEvictionDetector : ISpotEvictionDetector
{
    public string CloudProvider => "none";

    public Task<SpotEvictionNotice?> CheckForEviction(CancellationToken cancellationToken)
    {
        return Task.FromResult<SpotEvictionNotice?>(null);
    }
}
