using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using AnalysisCluster.Shared.Billing;

namespace UCIGUI.Billing;

/// <summary>
/// The user's bills from the cluster (REMOTEENGINE_URL). The default HttpClient carries the account headers, which
/// name the user to the server.
/// </summary>
public class RemoteBillService : IUserBillService
{
    private static string baseUrl => Environment.GetEnvironmentVariable("REMOTEENGINE_URL") ?? "https://remoteengine.example";
    private readonly IHttpClientFactory httpClientFactory;

    public RemoteBillService(IHttpClientFactory httpClientFactory)
    {
        this.httpClientFactory = httpClientFactory;
    }

    public async Task<IEnumerable<BillTransactions>> GetUserBills(string username)
    {
        return await httpClientFactory.CreateClient().GetFromJsonAsync<List<BillTransactions>>($"{baseUrl}/api/bills") ?? Enumerable.Empty<BillTransactions>();
    }

    public async Task<BillTransactions> GetUserBill(string username, Guid billId)
    {
        return (await httpClientFactory.CreateClient().GetFromJsonAsync<BillTransactions>($"{baseUrl}/api/bills/{billId}"))!;
    }
}
