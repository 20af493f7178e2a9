/*
 * Pairs one bill with its transactions; either may be null.
 */
namespace AnalysisCluster.Shared.Billing;

public class BillTransactions
{
    public Bill? Bill { get; set; }
    public IEnumerable<Transaction>? Transactions { get; set; }
}
