/*
 * Team states. The values are implicit, from ACTIVE as 0 to SUSPENDED as 2.
 */
namespace AnalysisCluster.Shared.Team
{
    public enum TeamStatus
    {
        ACTIVE,
        EXPIRED,
        SUSPENDED
    }
}
