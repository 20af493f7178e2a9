/*
 * States a batch can hold. The values are set explicitly, so Queued is 6 even though it is listed
 * last.
 */
namespace AnalysisCluster.Shared.Batch
{
    public enum BatchStatus
    {
        Created = 0,
        Processing = 1,
        Completed = 2,
        Failed = 3,
        PartiallyCompleted = 4,
        Cancelled = 5,
        Queued = 6
    }
}
