
/*
 * Admin query for bills. It can be restricted to active or to paid bills, and optionally to one
 * user.
 */
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Billing
{
    public interface IAdminBillService
    {
        Task<System.Collections.Generic.IEnumerable<BillTransactions>> GetBills(bool activeOnly, bool paidOnly, string user = null);
    }
}
