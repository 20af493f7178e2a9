/*
 * Time units in which a job's price per unit is billed.
 */
namespace AnalysisCluster.Shared.Billing
{
    public enum BillingInterval
    {
        MINUTE,
        HOUR,
        Daily
    }
}
