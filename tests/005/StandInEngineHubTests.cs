using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using AnalysisCluster.Shared.Billing;
using AnalysisCluster.Shared.DedicatedEngineHub;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using ValviNix.Messages;
using Xunit;
using Status = AnalysisCluster.Shared.DedicatedEngineHub.StartEngineResponse.ResponseStatus;

namespace Tests.UCIGUI;

/// <summary>
/// The stand-in engine hub's refusals and the bill service's account scoping, which the program's tests don't reach.
/// Accounts are changed with the account service's own admin requests (its wire format: ?cmd=...).
/// </summary>
[Collection("TCP port 8080")]
public class StandInEngineHubTests : IAsyncLifetime
{
    static readonly Guid premiumOffer = Guid.Parse("6f1c1a52-8a43-4a3e-9d55-2b7e0c1f0a01");
    static readonly Guid paidOffer = Guid.Parse("6f1c1a52-8a43-4a3e-9d55-2b7e0c1f0a02");
    static readonly HttpClient http = new();
    WebApplication app = null!;
    string url = null!;

    public async Task InitializeAsync() => (app, url) = await StandIn.StandInServer.StartAsync();

    public async Task DisposeAsync() => await app.StopAsync();

    async Task<string> Ask(string query)
    {
        var reply = JsonDocument.Parse(await http.GetStringAsync($"{url}/users?{query}")).RootElement;
        return reply.TryGetProperty("Token", out var token) ? token.GetString()! : reply.GetProperty("ResultType").ToString();
    }

    async Task<Status> Start(string user, string token, Guid offer)
    {
        await using var hub = new HubConnectionBuilder().WithUrl(url + "/dedicatedenginehub", o =>
        {
            o.Headers["AccountName64"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(user));
            o.Headers["AccountToken"] = token;
        }).Build();
        await hub.StartAsync();
        var response = await hub.InvokeAsync<StartEngineResponse>("StartEngine", offer, BillingInterval.MINUTE, "Stockfish");
        Assert.Equal(response.Status == Status.Started, response.Success);
        return response.Status;
    }

    [Fact]
    public async Task StartEngineRefusesInOrderUntilTheAccountMayRunTheOffer()
    {
        string token = await Ask("cmd=login&user=player&password=player");
        string admin = await Ask("cmd=adminlogin&user=admin&password=pwd");
        Assert.Equal(Status.NotAuthorized, await Start("admin", token, paidOffer));
        Assert.Equal(Status.OfferNotFound, await Start("player", token, Guid.NewGuid()));
        Assert.Equal(Status.NotPremiumAccount, await Start("player", token, premiumOffer));
        Assert.Equal(Status.NotEnoughBalance, await Start("player", token, paidOffer));

        Assert.Equal("1", await Ask($"cmd=adminaddducats&user=player&token={admin}&ducats=1&subject=test"));
        Assert.NotEqual(Status.NotEnoughBalance, await Start("player", token, paidOffer));
        Assert.Equal("1", await Ask($"cmd=adminextendsubscription&user=player&token={admin}&type={(int)AccountSubscriptionType.PREMIUM}&days=30&autorenewal=false"));
        Assert.NotEqual(Status.NotPremiumAccount, await Start("player", token, premiumOffer));

        string dataDir = app.Services.GetRequiredService<StandIn.EngineHub.Data>().Dir;
        StandIn.Bills.Save(dataDir, new BillTransactions { Bill = new Bill { Username = "player", PremiumJob = true, BillingStatus = BillingStatus.RUNNING }, Transactions = [] });
        Assert.Equal(Status.AlreadyHasPremiumEngine, await Start("player", token, premiumOffer));
    }

    [Fact]
    public async Task BillsAreServedOnlyToTheirAccount()
    {
        string dataDir = app.Services.GetRequiredService<StandIn.EngineHub.Data>().Dir;
        var bill = new Bill { Username = "player", BillingStatus = BillingStatus.FINISHED };
        StandIn.Bills.Save(dataDir, new BillTransactions { Bill = bill, Transactions = [] });
        async Task<HttpResponseMessage> Get(string user, string token, string path)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url + path);
            request.Headers.Add("AccountName64", Convert.ToBase64String(Encoding.UTF8.GetBytes(user)));
            request.Headers.Add("AccountToken", token);
            return await http.SendAsync(request);
        }
        string player = await Ask("cmd=login&user=player&password=player");
        string admin = await Ask("cmd=adminlogin&user=admin&password=pwd");

        var mine = await (await Get("player", player, "/api/bills")).Content.ReadFromJsonAsync<List<BillTransactions>>();
        Assert.Equal(bill.Id, Assert.Single(mine!).Bill!.Id);
        Assert.Equal(bill.Id, (await (await Get("player", player, $"/api/bills/{bill.Id}")).Content.ReadFromJsonAsync<BillTransactions>())!.Bill!.Id);
        Assert.Empty((await (await Get("admin", admin, "/api/bills")).Content.ReadFromJsonAsync<List<BillTransactions>>())!);
        Assert.Equal(System.Net.HttpStatusCode.NotFound, (await Get("admin", admin, $"/api/bills/{bill.Id}")).StatusCode);
        Assert.Equal(System.Net.HttpStatusCode.Unauthorized, (await Get("admin", player, "/api/bills")).StatusCode);
    }
}
