/*
 * States of a bill transaction. The values are implicit, from NONE as 0 to FAILED as 4.
 */
namespace AnalysisCluster.Shared.Billing
{
    public enum TransactionStatus
    {
        NONE,
        CREATED,
        PAYING,
        PAID,
        FAILED
    }
}
