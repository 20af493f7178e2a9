/*
 * States of a bill. The values are implicit, from WAITING as 0 to INSOLVENT as 3.
 */
namespace AnalysisCluster.Shared.Billing
{
    public enum BillingStatus
    {
        WAITING,
        RUNNING,
        FINISHED,
        INSOLVENT
    }
}
