/*
 * Status values a worker record can hold, as filtered by GetOfStatus.
 */
namespace AnalysisCluster.Shared.Worker
{
    public enum Working
    {
        Idle,
        Working,
        Dying,
        WaitingForRemoval,
        Creating,
        NeedsHelp,
        Evicting,
    }
}
