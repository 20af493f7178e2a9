using Microsoft.AspNetCore.Builder;
using ValviNix;
using ValviNix.Messages;
using Xunit;

namespace Tests.ValviNix;

/// <summary>The account client (ValviNixClientInst) against the stand-in account service, a fresh one per test.</summary>
public class AccountClientTests : IAsyncLifetime
{
    WebApplication app = null!;
    string url = null!;
    IAuthClient client = null!;

    public async Task InitializeAsync()
    {
        (app, url) = await StandIn.StandInServer.StartAsync();
        // The address is set before the client is built. The transport test below changes it and
        // builds a second client, and the next test's InitializeAsync sets it back.
        Environment.SetEnvironmentVariable("VALVINIX_URL", url + "/users");
        client = new ValviNixClientInst();
    }

    public async Task DisposeAsync() => await app.StopAsync();

    [Fact]
    public async Task SignInGivesATokenThatVerifiesAndGetsTheUser()
    {
        var login = await client.LoginAsync("Player", "player");
        Assert.Equal(LoginResultType.OK, login.ResultCode);
        Assert.Equal("player", login.User);
        Assert.DoesNotContain("_", login.Token);

        Assert.Equal(VerifyResultType.OK, (await client.VerifyTokenAsync("player", login.Token)).ResultCode);
        var user = await client.GetUserAsync("player", login.Token);
        Assert.Equal(GetUserResultType.OK, user.ResultCode);
        Assert.Equal("player", user.User);
        Assert.False(user.IsPremium());
        // A result with no subscriptions at all is not premium.
        Assert.False(new GetUserResult().IsPremium());

        var admin = await client.LoginAsync("admin", "pwd");
        // Logging in with the admin name gives a token that verifies as OK_ADMIN rather than plain
        // OK.
        Assert.Equal(VerifyResultType.OK_ADMIN, (await client.VerifyTokenAsync("admin", admin.Token)).ResultCode);
    }

    [Fact]
    public async Task WrongPasswordUnknownUserAndForgedTokensAreRefused()
    {
        Assert.Equal(LoginResultType.PASSWORD_WRONG, (await client.LoginAsync("player", "wrong")).ResultCode);
        Assert.Equal(LoginResultType.NOTFOUND, (await client.LoginAsync("nobody", "x")).ResultCode);
        Assert.Equal(GetUserResultType.NOTFOUND, (await client.GetUserAsync("nobody")).ResultCode);

        string token = (await client.LoginAsync("player", "player")).Token;
        // Only the last character changes: a token ending in '0' gets '1', and any other ending
        // gets '0', so the forged token always differs from the real one.
        string forged = token[..^1] + (token[^1] == '0' ? '1' : '0');
        Assert.Equal(VerifyResultType.ILLEGAL_TOKEN, (await client.VerifyTokenAsync("player", forged)).ResultCode);
        // A genuine token is refused when it is presented for a different user.
        Assert.Equal(VerifyResultType.ILLEGAL_TOKEN, (await client.VerifyTokenAsync("admin", token)).ResultCode);
        // Fetching the user with a bad token gives NONE, not NOTFOUND.
        Assert.Equal(GetUserResultType.NONE, (await client.GetUserAsync("player", forged)).ResultCode);
        // A user's token is no admin token, and a user password is no admin login.
        Assert.False(await client.AddSubscription(token, "player", AccountSubscriptionType.PREMIUM, 30, false));
        var adminLogin = await client.ExecuteAsync(new AdminLoginRequest { User = "player", Password = "player" });
        Assert.Equal(LoginResultType.NO_ADMIN, adminLogin.ResultCode);
    }

    [Fact]
    public async Task AnAdminSubscriptionMakesTheUserPremiumUntilItEnds()
    {
        string admin = client.CreateAdminToken();
        Assert.NotNull(admin);
        Assert.True(await client.AddSubscription(admin, "player", AccountSubscriptionType.PREMIUM, 30, false));
        string token = (await client.LoginAsync("player", "player")).Token;
        var user = await client.GetUserAsync("player", token);
        Assert.True(user.IsPremium());
        // The grant was 30 days, and the check allows for time passing during the test.
        Assert.True(user.ValidSubscriptions.Single().Expiry > DateTime.Now.AddDays(29));

        Assert.True(await client.EndSubscription(admin, "player", AccountSubscriptionType.PREMIUM));
        Assert.False((await client.GetUserAsync("player", token)).IsPremium());
    }

    [Fact]
    public async Task DucatsPrepareAndCommitMoveTheBalanceARollbackDoesNot()
    {
        string admin = await client.CreateAdminTokenAsync();
        Assert.True(await client.AddDucats(admin, "player", 10, "test"));
        string token = (await client.LoginAsync("player", "player")).Token;
        // Every step sends the given ducats plus 50 cents for the same user, parties and reason.
        // The transid ties a prepare to its later commit or rollback, and 0 is used for status
        // queries.
        DucatsTransactionResult2 Step(int tcmd, int ducats, int transid) => client.RequestDucatsTransaction(
            "player", token, tcmd, "player", "admin", "engine time", new Ducats { Ducat = ducats, Cents = 50 }, transid);

        Assert.Equal(DucatsTransactionResultType2.TRANSACTIONANSWER_SUCCEEDED, Step(ValviNixClientSequences.CmdDucatsPreparePayment, 3, 1).ResultCode);
        // Preparing 3.50 under id 1 does not yet touch the balance, which stays at the 10 that was
        // added.
        Assert.Equal(10, Step(ValviNixClientSequences.CmdDucatsCreditStatus, 0, 0).ducat);
        var commit = Step(ValviNixClientSequences.CmdDucatsCommitPayment, 0, 1);
        Assert.Equal(DucatsTransactionResultType2.TRANSACTIONANSWER_SUCCEEDED, commit.ResultCode);
        // Commit of id 1 deducts the prepared amount: 10 − 3.50 = 6.50.
        Assert.Equal((6, 50), (commit.ducat, commit.cent));

        Step(ValviNixClientSequences.CmdDucatsPreparePayment, 2, 2);
        Assert.Equal(DucatsTransactionResultType2.TRANSACTIONANSWER_SUCCEEDED, Step(ValviNixClientSequences.CmdDucatsRollbackPayment, 0, 2).ResultCode);
        // After the rollback, id 2 no longer exists, so committing it is refused.
        Assert.Equal(DucatsTransactionResultType2.TRANSACTIONANSWER_UNKNOWN_TRANSACTIONID, Step(ValviNixClientSequences.CmdDucatsCommitPayment, 0, 2).ResultCode);
        // Preparing 7.50 exceeds the 6.50 balance.
        Assert.Equal(DucatsTransactionResultType2.TRANSACTIONANSWER_NOT_ENOUGH_CREDITS, Step(ValviNixClientSequences.CmdDucatsPreparePayment, 7, 3).ResultCode);
        var status = Step(ValviNixClientSequences.CmdDucatsCreditStatus, 0, 0);
        // Neither the rolled-back nor the refused payment changed the balance.
        Assert.Equal((6, 50), (status.ducat, status.cent));
    }

    [Fact]
    public async Task TransportFailuresBecomeValviNixExceptions()
    {
        // This path has no service behind it, so the login fails at the HTTP level.
        Environment.SetEnvironmentVariable("VALVINIX_URL", url + "/nothing");
        var lost = new ValviNixClientInst();
        var ex = await Assert.ThrowsAsync<ValviNixException>(() => lost.LoginAsync("player", "player"));
        Assert.IsType<HttpRequestException>(ex.InnerException);
    }

    [Fact]
    public async Task ConversionCountsTheDaysOfTheLocalZone()
    {
        string? tz = Environment.GetEnvironmentVariable("TZ");
        // The cached zone data is cleared so local time follows the changed TZ; the finally block
        // restores both.
        Environment.SetEnvironmentVariable("TZ", "America/New_York");
        TimeZoneInfo.ClearCachedData();
        try
        {
            // 201 days and 23 hours left: 202 days, two thirds of them 134; read as UTC it would be 203 days, 135.
            string admin = await client.CreateAdminTokenAsync();
            await client.ExecuteAsync(new AdminSetSubscriptionRequest("player", admin)
                { Type = AccountSubscriptionType.BASIC, Expiry = DateTime.Today.AddDays(201).AddHours(23), Days = 30 });
            Assert.True(await client.ConvertAsync(admin, "player"));
            var sub = (await client.ExecuteAsync(new AdminGetUserRequest("player", admin))).ValidSubscriptions.Single();
            // The converted expiry must land exactly 134 whole days after today.
            Assert.Equal((AccountSubscriptionType.PREMIUM, 134.0), (sub.Type, (sub.Expiry - DateTime.Today).TotalDays));
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", tz);
            TimeZoneInfo.ClearCachedData();
        }
    }

    [Fact]
    public void ConversionRulesFollowTheBasicSubscription()
    {
        Subscription Basic(int days, bool renew) =>
            new() { Type = AccountSubscriptionType.BASIC, Expiry = DateTime.Today.AddDays(days), AutoRenewal = renew };

        Assert.False(ValviNixClientSequences.CanConvert(Array.Empty<Subscription>()));
        // An existing premium subscription blocks conversion, even beside a long basic one.
        Assert.False(ValviNixClientSequences.CanConvert(new[] { Basic(200, false), new Subscription { Type = AccountSubscriptionType.PREMIUM } }));
        // A basic subscription that auto-renews converts with as few as 10 days left.
        Assert.True(ValviNixClientSequences.CanConvert(new[] { Basic(10, true) }));
        Assert.True(ValviNixClientSequences.CanConvert(new[] { Basic(ValviNixClientSequences.MIN_DAYS_TO_CONVERT + 1, false) }));
        // Without renewal, conversion needs strictly more than MIN_DAYS_TO_CONVERT days; the
        // boundary itself is refused.
        Assert.False(ValviNixClientSequences.CanConvert(new[] { Basic(ValviNixClientSequences.MIN_DAYS_TO_CONVERT, false) }));

        // Two thirds rounded down: 100 becomes 66.
        Assert.Equal(66, ValviNixClientSequences.GetConvertedDays(100));
        // 2000 would be 1333 at two thirds, so 730 is a cap.
        Assert.Equal(730, ValviNixClientSequences.GetConvertedDays(2000));
        // An expiry 90 days out becomes 60 days out, which is two thirds.
        Assert.Equal(DateTime.Today.AddDays(60), ValviNixClientSequences.GetConvertedExpiry(DateTime.Today.AddDays(90)));
    }
}
