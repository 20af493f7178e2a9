/*
 * Per-position states within a batch. The values are fixed explicitly, from Pending as 0 to Cached
 * as 4.
 */
namespace AnalysisCluster.Shared.Batch
{
    public enum PositionStatus
    {
        Pending = 0,
        Processing = 1,
        Completed = 2,
        Failed = 3,
        Cached = 4
    }
}
