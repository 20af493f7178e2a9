// Stand-in for the cloud's dedicated engine hub (not the real one): a SignalR hub at /dedicatedenginehub. StartEngine
// checks, in this order, the account named by the connection's headers (NotAuthorized), the offer in the catalog
// (OfferNotFound), for an offer that is free with premium the premium subscription (NotPremiumAccount) and an
// engine already running on such an offer (AlreadyHasPremiumEngine), else the ducats balance against one billing
// unit (NotEnoughBalance). The engine itself is the worker's part (StartOnWorker).
using AnalysisCluster.Shared.Billing;
using AnalysisCluster.Shared.DedicatedEngineHub;
using AnalysisCluster.Shared.EngineCatalog;
using Microsoft.AspNetCore.SignalR;
using Status = AnalysisCluster.Shared.DedicatedEngineHub.StartEngineResponse.ResponseStatus;

namespace StandIn;

public static class EngineHub
{
    /// <summary>Where the hub finds the server's data files.</summary>
    public record Data(string Dir);

    public static void AddServices(IServiceCollection services, string dataDir)
    {
        services.AddSignalR();
        services.AddSingleton(new Data(dataDir));
    }

    public static void Map(WebApplication app, string dataDir)
    {
        app.MapHub<DedicatedEngineHubServer>("/dedicatedenginehub");
    }
}

public class DedicatedEngineHubServer(EngineHub.Data data) : Hub
{
    public async Task<StartEngineResponse> StartEngine(Guid offerId, BillingInterval interval, string engineName)
    {
        string? username = Feedback.Caller(data.Dir, Context.GetHttpContext()!.Request.Headers);
        if (username == null) return Refused(Status.NotAuthorized);
        EngineCatalogItem? offer = Catalog.Load(data.Dir).Items.FirstOrDefault(i => i.OfferId == offerId && offerId != Guid.Empty);
        if (offer == null) return Refused(Status.OfferNotFound);
        if (offer.FreePremium)
        {
            if (!Accounts.Store(data.Dir).IsPremium(username)) return Refused(Status.NotPremiumAccount);
            if (Bills.ForUser(data.Dir, username).Any(b => b.Bill!.PremiumJob && b.Bill.BillingStatus == BillingStatus.RUNNING))
                return Refused(Status.AlreadyHasPremiumEngine);
        }
        else if (Accounts.Store(data.Dir).Ducats(username) < offer.DucatsPerMinute * interval.ToMinutes())
            return Refused(Status.NotEnoughBalance);
        return await StartOnWorker(username, offer, interval, engineName);
    }

    /// <summary>
    /// The worker's part (issue 6): create the bill (Bills.Save), run 004's DedicatedJobHandler for a DedicatedJob with
    /// Context.ConnectionId, send the caller "EngineReady" (its DedicatedJobReadyResult) and "BillChanged" (BillChanged),
    /// and answer Started. No worker runs here yet, so every start that passes the checks fails.
    /// </summary>
    Task<StartEngineResponse> StartOnWorker(string username, EngineCatalogItem offer, BillingInterval interval, string engineName)
        => Task.FromResult(Refused(Status.Failed));

    static StartEngineResponse Refused(Status status) => new() { Success = false, Status = status };
}
