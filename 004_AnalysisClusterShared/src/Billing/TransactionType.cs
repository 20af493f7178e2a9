/*
 * Direction of a transaction: a payment or a refund.
 */
namespace AnalysisCluster.Shared.Billing
{
    public enum TransactionType
    {
        PAY,
        REFUND,
    }
}
