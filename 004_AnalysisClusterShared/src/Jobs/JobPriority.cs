/*
 * Byte-sized priorities. HIGH and URGENT share 75, so they compare equal.
 */
namespace AnalysisCluster.Shared.Jobs
{
    public enum JobPriority : byte
    {
        LOWEST = 1,
        SPEED = 50,
        SUICIDE = 74,
        HIGH = 75,
        URGENT = 75,
        LIVE = 100,
        DEDICATED = 150
    }
}
