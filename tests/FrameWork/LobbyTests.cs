using FrameWork;
using FrameWork.SSubFrmwrk;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using StandIn;
using Xunit;
using LobbyManager = FrameWork.SSubFrmwrk.LobbyManager;
using LogonClientConnection = FrameWork.LogonClientConnection;

namespace Tests.FrameWork;

/// <summary>Logon, lobby and one-time round trips against the stand-in lobby server (data/lobby-users.txt).</summary>
public class LobbyTests : IAsyncLifetime
{
    /// <summary>
    /// Ten seconds bounds every wait and every Until poll. The reconnect test uses three times as
    /// much.
    /// </summary>
    static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    WebApplication app = null!;
    int port;

    public async Task InitializeAsync()
    {
        (app, _) = await StandInServer.StartAsync();
        port = Lobby.PortOf(app);
    }

    public async Task DisposeAsync() => await app.StopAsync();

    [Fact]
    public async Task LogonConnectionGetsItsId()
    {
        var conn = new LogonClientConnection(new AuthenticationData("alice", "alice-pw"), new NetAddress("127.0.0.1", port), 15);
        var gotId = new TaskCompletionSource();
        // The connection logs on with its own authentication data as soon as the lobby connects.
        // The id reply then completes gotId.
        conn.OnLobbyConnect += (s, e) => conn.DoLogon(conn.rAD);
        conn.OnYourId += (s, e) => gotId.TrySetResult();
        Assert.True(conn.Create());

        await gotId.Task.WaitAsync(Wait);
        Assert.True(conn.HasIdReceived());
        // The assigned id must lie above the value reserved as ConnectId.SERVER.
        Assert.True(conn.m_nId > (int)ConnectId.SERVER);
        conn.LogOff();
        conn.Disconnect();
    }

    [Fact]
    public async Task AConnectionThatLogsOnInBothConnectHandlersLogsOnOnce()
    {
        // This subclass counts each IdReceived call, so a double logon shows up as two received
        // ids.
        var conn = new CountingMobileConnection(new NetAddress("127.0.0.1", port));
        Assert.True(conn.Create());

        await Until(() => conn.IsReady);
        // The delay gives a second id time to arrive before the count is checked.
        await Task.Delay(300);
        Assert.Equal(1, conn.IdsReceived);
        conn.LogOff();
        conn.Disconnect();
    }

    [Fact]
    public async Task LobbyLogsOnANonAsciiUserAndKnowsItsId()
    {
        // Both the user name and the password contain a non-ASCII letter, so the logon must carry
        // them intact.
        var lobby = new TestLobby(new AuthenticationData("jörg", "jörg-pw"), port);
        lobby.Connect();

        YourIdData id = await lobby.IdReceived.Task.WaitAsync(Wait);
        // The id from the event must match both GetNId and IdMe.
        Assert.Equal(id.m_nId, lobby.GetNId());
        Assert.Equal(id.m_nId, lobby.IdMe);
        lobby.LogOut();
    }

    [Fact]
    public async Task WrongPasswordIsRefusedAndLogsOff()
    {
        var lobby = new TestLobby(new AuthenticationData("alice", "wrong"), port);
        lobby.Connect();

        await lobby.InvalidPassword.Task.WaitAsync(Wait);
        // The wait leaves room for later events. A refused password must force a logoff with pop
        // count 2, must not be treated as unreachable, and must not yield an id.
        await Task.Delay(500);
        Assert.False(lobby.Unreachable.Task.IsCompleted);
        Assert.Equal(2, lobby.ForcedLogoffPopCount);
        Assert.False(lobby.GetLogonClientConnection().HasIdReceived());
        lobby.LogOut();
    }

    [Fact]
    public async Task ServerPingIsAnswered()
    {
        var lobby = new TestLobby(new AuthenticationData("alice", "alice-pw"), port);
        lobby.Connect();
        await lobby.IdReceived.Task.WaitAsync(Wait);

        lobby.PingServer();
        // PingsAnswered reads m_nConnectQueriesAnswered, and the test polls until exactly one ping
        // has been answered.
        await Until(() => lobby.PingsAnswered == 1);
        lobby.LogOut();
    }

    [Fact]
    public async Task CommandStatisticsGoOutOnceAndAreCleared()
    {
        Environment.SetEnvironmentVariable("ONETIME_HOST", "127.0.0.1");
        Environment.SetEnvironmentVariable("ONETIME_PORT", port.ToString());
        CommandStatManager.Add("M_LOGIN", "LoginFrame");

        // After Send, the test polls until the manager's serialized count, the first int it
        // writes, drops to zero, which shows the sent entries were cleared.
        CommandStatManager.Send();
        await Until(() =>
        {
            var buf = new DataBuffer();
            CommandStatManager.WriteToDataBuffer(buf);
            buf.Rewind();
            return buf.ReadInt() == 0;
        });
        // The server appends what it received to command-stats.txt in its data directory. The
        // entry is written as "command-frame count".
        string stats = Path.Combine(app.Services.GetRequiredService<EngineHub.Data>().Dir, "command-stats.txt");
        Assert.Contains("M_LOGIN-LoginFrame 1", File.ReadAllText(stats));
    }

    [Fact]
    public async Task AStoppedServerIsUnreachableAndReconnectsQuietly()
    {
        var lobby = new TestLobby(new AuthenticationData("alice", "alice-pw"), port);
        var lost = new TaskCompletionSource();
        int nLost = 0;
        // The count is kept because the second lost-connection event, not the first, is the one
        // the test waits for.
        lobby.OnLostConnect += (s, e) => { if (++nLost == 2) lost.TrySetResult(); };
        lobby.Connect();
        await lobby.IdReceived.Task.WaitAsync(Wait);
        // The server stops while the first lobby is connected, so that lobby's reconnect attempts
        // go to a closed port.
        await app.StopAsync();

        // A lobby that first connects after the stop must raise OnUnreachable.
        var late = new TestLobby(new AuthenticationData("alice", "alice-pw"), port);
        late.Connect();
        await late.Unreachable.Task.WaitAsync(Wait);
        late.LogOut();
        // a reconnect every 5 s: the second one disconnects a connection that never connected
        await lost.Task.WaitAsync(3 * Wait);
        await Task.Delay(300);
        // After the reconnect attempts, the first lobby must still be disconnected.
        Assert.False(lobby.IsConnected);
        lobby.LogOut();
    }

    /// <summary>
    /// Polls every 20 ms and fails through Assert once Wait has passed without done returning true.
    /// </summary>
    static async Task Until(Func<bool> done)
    {
        var end = DateTime.UtcNow + Wait;
        while (!done())
        {
            Assert.True(DateTime.UtcNow < end, "timed out");
            await Task.Delay(20);
        }
    }

    class CountingMobileConnection(NetAddress addr) : MobileClientConnection(addr)
    {
        public int IdsReceived;
        public override void IdReceived(YourIdData rIdData)
        {
            // The count goes up before the base handling, and atomically, because the test thread
            // reads it while ids may arrive elsewhere.
            Interlocked.Increment(ref IdsReceived);
            base.IdReceived(rIdData);
        }
    }

    /// <summary>The lobby manager as an application sets it up: its events, a context and the server address.</summary>
    class TestLobby : LobbyManager, ILobbyEvents
    {
        public readonly TaskCompletionSource<YourIdData> IdReceived = new();
        public readonly TaskCompletionSource InvalidPassword = new();
        public readonly TaskCompletionSource Unreachable = new();
        public int ForcedLogoffPopCount;
        public int PingsAnswered => m_nConnectQueriesAnswered;

        public TestLobby(AuthenticationData ad, int port) : base(new LobbyManagerAlertListener(), ad)
        {
            // m_events routes the lobby's events to the handlers below. A plain
            // SynchronizationContext posts work to the thread pool, so no UI thread is needed.
            m_events = this;
            SyncContext = new SynchronizationContext();
            ServerAddress = new NetAddress("127.0.0.1", port);
        }

        public void OnIdReceived(LobbyManager _sender, YourIdData _data) => IdReceived.TrySetResult(_data);
        public void OnInvalidPassword(LobbyManager _sender) => InvalidPassword.TrySetResult();
        /// <summary>
        /// Keeps only the latest pop count. The refused-password test expects 2.
        /// </summary>
        public void OnForceLogoff(LobbyManager _sender, int _nPopCount) => ForcedLogoffPopCount = _nPopCount;
        /// <summary>
        /// The remaining events are not awaited by any test, and their empty bodies only satisfy
        /// ILobbyEvents.
        /// </summary>
        public void OnReceivedStatistics(LobbyManager _sender, StatisticsData _stats) { }
        public void OnAlreadyLoggedOn(LobbyManager lobbyManager) { }
        public void OnAccountLockout(LobbyManager lobbyManager) { }
        public void OnGuidDisabled(LobbyManager lobbyManager) { }
        public void OnReceiveIdTimeout(LobbyManager lobbyManager) { }
        public void OnAccessDenied(LobbyManager lobbyManager) { }
        public void OnUnreachable(LobbyManager _lobbyManager) => Unreachable.TrySetResult();
    }
}
