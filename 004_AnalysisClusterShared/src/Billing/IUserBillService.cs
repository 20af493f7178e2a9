
/*
 * Per-user bill lookups: all bills of a username, or one bill by its id for that username.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Billing
{
    public interface IUserBillService
    {
        Task<IEnumerable<BillTransactions>> GetUserBills(string username);

        Task<BillTransactions> GetUserBill(string username, Guid billId);
    }
}
