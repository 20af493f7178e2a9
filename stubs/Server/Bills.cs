// Stand-in for the cloud's bill service (not the real one). It serves IUserBillService for 005's RemoteBillService,
// under the REMOTEENGINE_URL base, with the account headers (AccountName64, AccountToken) naming the user:
//   GET /api/bills              -> the user's bills, a JSON array of BillTransactions ({bill, transactions})
//   GET /api/bills/{billId}     -> one BillTransactions of the user; 404 when the user has no bill with that id
// A missing or refused account gives 401. Bills sit in data/bills.json; the engine hub's worker part adds and
// updates them (Save).
using System.Text.Json;
using AnalysisCluster.Shared.Billing;

namespace StandIn;

public static class Bills
{
    static readonly object fileLock = new();

    public static void Map(WebApplication app, string dataDir)
    {
        app.MapGet("/api/bills", (HttpRequest request) =>
        {
            string? username = Feedback.Caller(dataDir, request.Headers);
            return username == null ? Results.Unauthorized() : Results.Json(ForUser(dataDir, username));
        });
        app.MapGet("/api/bills/{billId:guid}", (HttpRequest request, Guid billId) =>
        {
            string? username = Feedback.Caller(dataDir, request.Headers);
            if (username == null) return Results.Unauthorized();
            var bill = ForUser(dataDir, username).FirstOrDefault(b => b.Bill!.Id == billId);
            return bill == null ? Results.NotFound() : Results.Json(bill);
        });
    }

    /// <summary>The user's bills, oldest first.</summary>
    public static List<BillTransactions> ForUser(string dataDir, string username)
        => Load(dataDir).Where(b => b.Bill!.Username == username).OrderBy(b => b.Bill!.Created).ToList();

    /// <summary>Adds the bill, or replaces the stored one with the same bill id.</summary>
    public static void Save(string dataDir, BillTransactions bill)
    {
        lock (fileLock)
        {
            var all = Load(dataDir);
            all.RemoveAll(b => b.Bill!.Id == bill.Bill!.Id);
            all.Add(bill);
            File.WriteAllText(Path.Combine(dataDir, "bills.json"), JsonSerializer.Serialize(all, JsonSerializerOptions.Web));
        }
    }

    static List<BillTransactions> Load(string dataDir)
    {
        lock (fileLock)
            return JsonSerializer.Deserialize<List<BillTransactions>>(File.ReadAllText(Path.Combine(dataDir, "bills.json")), JsonSerializerOptions.Web)!;
    }
}
