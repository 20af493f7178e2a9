// Stand-in for the cloud's dedicated engine hub (not the real one): a SignalR hub at /dedicatedenginehub. StartEngine
// checks, in this order, the account named by the connection's headers (NotAuthorized), the offer in the catalog
// (OfferNotFound), for an offer that is free with premium the premium subscription (NotPremiumAccount) and an
// engine already running on such an offer (AlreadyHasPremiumEngine), else the ducats balance against one billing
// unit (NotEnoughBalance). Then it takes that unit, creates the bill and queues a DedicatedJob that the worker host
// (Worker.RunNext) runs; the registry's progress and result reach the client as EngineReady and BillChanged (EngineJobs).
using System.Collections.Concurrent;
using AnalysisCluster.Shared.Billing;
using AnalysisCluster.Shared.DedicatedEngineHub;
using AnalysisCluster.Shared.EngineCatalog;
using AnalysisCluster.Shared.JobRegistry;
using AnalysisCluster.Shared.Jobs;
using AnalysisCluster.Shared.Jobs.Dedicated;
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
        services.AddSingleton<EngineJobs>();
        services.AddSingleton<IJobResultPostBack>(sp => sp.GetRequiredService<EngineJobs>());
    }

    public static void Map(WebApplication app, string dataDir)
    {
        app.MapHub<DedicatedEngineHubServer>("/dedicatedenginehub");
    }
}

public class DedicatedEngineHubServer(EngineHub.Data data, InMemoryJobRegistry registry, EngineJobs engineJobs, IServiceScopeFactory scopes) : Hub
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
    /// Pays the first billing unit (nothing for a premium engine), creates the bill, queues a DedicatedJob for the
    /// caller's connection and has the worker run it; the caller gets the bill as BillChanged, and EngineReady once the
    /// engine listens.
    /// </summary>
    async Task<StartEngineResponse> StartOnWorker(string username, EngineCatalogItem offer, BillingInterval interval, string engineName)
    {
        int unitMinutes = interval.ToMinutes();
        decimal perUnit = offer.FreePremium ? 0 : offer.DucatsPerMinute * unitMinutes;
        if (!Accounts.Store(data.Dir).Debit(username, perUnit)) return Refused(Status.NotEnoughBalance);

        var job = new DedicatedJob { ConnectionId = Context.ConnectionId, EngineName = engineName, CreatedAt = DateTime.UtcNow };
        Guid jobId = await registry.AddJob(job);
        var paid = new Transaction { Username = username, DucatAmount = perUnit, Status = TransactionStatus.PAID, Type = TransactionType.PAY };
        var bill = new Bill
        {
            Username = username, JobIds = [jobId], ServerId = offer.ServerId, Cores = offer.Cores, BillingInterval = interval,
            DucatsPerUnit = perUnit, UnitMinutes = unitMinutes, BillingStatus = BillingStatus.RUNNING, CanAddUntil = paid.Created,
            PaidUntil = paid.Created.AddMinutes(unitMinutes), PaymentMinutesCycle = unitMinutes, PremiumJob = offer.FreePremium,
            TransactionIds = [paid.Id]
        };
        paid.BillId = bill.Id;
        var billTransactions = new BillTransactions { Bill = bill, Transactions = [paid] };
        Bills.Save(data.Dir, billTransactions);
        engineJobs.Add(jobId, Context.ConnectionId, billTransactions);

        _ = Task.Run(() => Worker.RunNext(scopes));
        await Clients.Caller.SendAsync("BillChanged", new BillChanged { BillTransactions = billTransactions });
        return new StartEngineResponse { Success = true, Status = Status.Started };
    }

    /// <summary>The client is gone: its engines stop, as the worker sees their jobs deleted.</summary>
    public override async Task OnDisconnectedAsync(Exception? exception)
    {
        foreach (Guid jobId in engineJobs.JobsOf(Context.ConnectionId)) await registry.DeleteJob(jobId);
    }

    static StartEngineResponse Refused(Status status) => new() { Success = false, Status = status };
}

/// <summary>
/// The hub's side of the started engines: it hears the worker's progress and results through the job registry, sends
/// the ready engine's address to its connection as EngineReady, and when the job ends finishes its bill (BillChanged).
/// </summary>
public class EngineJobs(EngineHub.Data data, IHubContext<DedicatedEngineHubServer> hub) : IJobResultPostBack
{
    readonly ConcurrentDictionary<Guid, (string ConnectionId, BillTransactions Bill)> jobs = new();

    public void Add(Guid jobId, string connectionId, BillTransactions bill) => jobs[jobId] = (connectionId, bill);

    public IEnumerable<Guid> JobsOf(string connectionId) => jobs.Where(j => j.Value.ConnectionId == connectionId).Select(j => j.Key).ToList();

    public Task PostProgress(JobResult progress)
        => progress is DedicatedJobReadyResult ready ? hub.Clients.Client(ready.ConnectionId).SendAsync("EngineReady", ready) : Task.CompletedTask;

    public async Task PostResult(JobResult result)
    {
        if (result is not DedicatedJobResult || !jobs.TryRemove(result.JobId, out var job)) return;
        job.Bill.Bill!.BillingStatus = BillingStatus.FINISHED;
        job.Bill.Bill.FinishedAt = DateTime.UtcNow;
        Bills.Save(data.Dir, job.Bill);
        await hub.Clients.Client(job.ConnectionId).SendAsync("BillChanged", new BillChanged { BillTransactions = job.Bill });
    }
}
