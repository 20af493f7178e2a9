/*
 * Holds one BillTransactions value, declared non-null but unset until assigned.
 */
using AnalysisCluster.Shared.Billing;

namespace AnalysisCluster.Shared.DedicatedEngineHub;

public class BillChanged
{
    public BillTransactions BillTransactions { get; set; } = null!;
}
