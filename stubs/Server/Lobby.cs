// Stand-in for the lobby server that 001's logon, lobby and one-time connections talk to; not a rebuild of it.
// A TCP listener on 127.0.0.1 (port from the setting LOBBY_PORT, 0 = a free port; PortOf gives the bound one) that
// reads and writes frames with the framework's own socket message. It answers LOGON from data/lobby-users.txt with
// YOURID (six int32: id, minutes from UTC, 0, new crypt key, 0, 0) or a failure (INVALIDPASSWORD, ALREADYLOGGEDON,
// LOCKOUT after three wrong passwords or for a locked account, GUIDDISABLED), QUERY_SERVERALIVE with SERVER_ISALIVE,
// AREYOUALIVE with IAMALIVE, ONETIME_REQUEST with ONETIME_RESPONSE after adding the command statistics it carries
// ("command-frame count" lines) to data/command-stats.txt; LOGOFF and ONETIME_CLOSE end the connection, and so does
// stopping the server.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using FrameWork;

namespace StandIn;

public static class Lobby
{
    const string PortKey = "LobbyPort";

    /// <summary>The port the lobby of this server listens on, once it has started.</summary>
    public static int PortOf(WebApplication app) => (int)((IApplicationBuilder)app).Properties[PortKey]!;

    public static void Map(WebApplication app, string dataDir)
    {
        var state = new LobbyState(dataDir);
        var listener = new TcpListener(IPAddress.Loopback, int.TryParse(app.Configuration["LOBBY_PORT"], out int port) ? port : 0);
        app.Lifetime.ApplicationStarted.Register(() =>
        {
            listener.Start();
            ((IApplicationBuilder)app).Properties[PortKey] = ((IPEndPoint)listener.LocalEndpoint).Port;
            _ = AcceptAsync(listener, state, app.Lifetime.ApplicationStopping);
        });
        app.Lifetime.ApplicationStopping.Register(listener.Stop);
    }

    static async Task AcceptAsync(TcpListener listener, LobbyState state, CancellationToken stopping)
    {
        while (true)
        {
            TcpClient client;
            try { client = await listener.AcceptTcpClientAsync(); }
            catch (Exception e) when (e is SocketException or ObjectDisposedException) { return; }
            _ = Task.Run(() => ServeAsync(client, state, stopping));
        }
    }

    static async Task ServeAsync(TcpClient client, LobbyState state, CancellationToken stopping)
    {
        string? user = null;
        using (client)
        using (stopping.Register(client.Dispose))
        {
            try
            {
                var stream = client.GetStream();
                while (await ReadAsync(stream) is { } msg)
                {
                    switch ((SocketsMessageType)msg.GetSType())
                    {
                        case SocketsMessageType.LOGON:
                            var (type, id, name) = state.Logon(new LogonData(msg));
                            var reply = new CSocketsMessage(type, (int)ConnectId.SERVER, (int)ConnectId.NONE);
                            if (type == SocketsMessageType.YOURID)
                            {
                                user = name;
                                DataBuffer buf = reply.GetPDataBuf();
                                foreach (int n in new[] { id, (int)TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes, 0, System.Random.Shared.Next(), 0, 0 })
                                    buf.WriteInt(n);
                            }
                            await WriteAsync(stream, reply);
                            break;
                        case SocketsMessageType.QUERY_SERVERALIVE:
                            await WriteAsync(stream, new CSocketsMessage(SocketsMessageType.SERVER_ISALIVE, (int)ConnectId.SERVER, msg.GetIdSender()));
                            break;
                        case SocketsMessageType.AREYOUALIVE:
                            await WriteAsync(stream, new CSocketsMessage(SocketsMessageType.IAMALIVE, (int)ConnectId.SERVER, msg.GetIdSender()));
                            break;
                        case SocketsMessageType.ONETIME_REQUEST:
                            state.KeepStatistics(msg.GetPDataBuf());
                            var response = new CSocketsMessage(SocketsMessageType.ONETIME_RESPONSE, (int)ConnectId.SERVER, msg.GetIdSender());
                            response.SetUserType(msg.GetUserType());
                            await WriteAsync(stream, response);
                            break;
                        case SocketsMessageType.LOGOFF:
                        case SocketsMessageType.ONETIME_CLOSE:
                            return;
                    }
                }
            }
            catch (Exception e) when (e is IOException or ObjectDisposedException) { }
            finally { state.Logoff(user); }
        }
    }

    static async Task<CSocketsMessage?> ReadAsync(NetworkStream stream)
    {
        byte[] head = new byte[4];
        if (!await ReadFullyAsync(stream, head)) return null;
        int size = BitConverter.ToInt32(head, 0);
        if (size < 0 || size > CSocketsMessage.MAX_SOCKETSMESSAGE_LOGICALSIZE) return null;
        byte[] data = new byte[size];
        if (!await ReadFullyAsync(stream, data)) return null;
        var msg = new CSocketsMessage();
        return msg.ConstructFromReceiveBuf(new DataBuffer(data, size), 0) == 0 ? msg : null;
    }

    static async Task<bool> ReadFullyAsync(NetworkStream stream, byte[] data)
    {
        try { await stream.ReadExactlyAsync(data); return true; }
        catch (EndOfStreamException) { return false; }
    }

    static async Task WriteAsync(NetworkStream stream, CSocketsMessage msg)
    {
        var buf = new DataBuffer();
        msg.FillSendBuf(buf, 0);
        await stream.WriteAsync(buf.GetPBuffer().AsMemory(0, buf.GetLogicalSize() + 4));
    }

    /// <summary>Users from the data file ("name password [locked]" or "disabled-guid GUID" per line) and who is on.</summary>
    class LobbyState
    {
        readonly Dictionary<string, (string Password, bool Locked)> users = new(StringComparer.OrdinalIgnoreCase);
        readonly HashSet<string> disabledGuids = new(StringComparer.OrdinalIgnoreCase);
        readonly ConcurrentDictionary<string, int> wrongPasswords = new(StringComparer.OrdinalIgnoreCase);
        readonly ConcurrentDictionary<string, bool> loggedOn = new(StringComparer.OrdinalIgnoreCase);
        readonly string statsFile;
        int nextId = (int)ConnectId.SERVER;

        public LobbyState(string dataDir)
        {
            string file = Path.Combine(dataDir, "lobby-users.txt");
            statsFile = Path.Combine(dataDir, "command-stats.txt");
            foreach (var line in File.Exists(file) ? File.ReadAllLines(file) : [])
            {
                var f = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (f.Length < 2 || f[0].StartsWith('#')) continue;
                if (f[0] == "disabled-guid") disabledGuids.Add(f[1]);
                else users[f[0]] = (f[1], f.Length > 2 && f[2] == "locked");
            }
        }

        public (SocketsMessageType, int, string?) Logon(LogonData logon)
        {
            string? name = logon.GetName();
            if (disabledGuids.Contains(logon.GetGuid().ToString()))
                return (SocketsMessageType.GUIDDISABLED, 0, name);
            if (logon.GetLoginMode() != LogonData.LOGINMODE_GUEST)
            {
                lock (users)
                {
                    if (!users.TryGetValue(name, out var user) || user.Locked)
                        return (user.Locked ? SocketsMessageType.LOCKOUT : SocketsMessageType.INVALIDPASSWORD, 0, name);
                    if (user.Password != logon.GetPassword())
                    {
                        if (wrongPasswords.AddOrUpdate(name, 1, (_, n) => n + 1) >= 3)
                            users[name] = (user.Password, true);
                        return (SocketsMessageType.INVALIDPASSWORD, 0, name);
                    }
                    wrongPasswords.TryRemove(name, out _);
                }
                if (!loggedOn.TryAdd(name, true))
                    return (SocketsMessageType.ALREADYLOGGEDON, 0, name);
            }
            else name = null; // guests share names
            return (SocketsMessageType.YOURID, Interlocked.Increment(ref nextId), name);
        }

        /// <summary>Adds the command statistics of a one-time request (version, count, then name and count each).</summary>
        public void KeepStatistics(DataBuffer buf)
        {
            buf.Rewind();
            new VersionCode().ReadFromDataBuffer(buf);
            var lines = Enumerable.Range(0, buf.ReadInt()).Select(_ => buf.ReadString() + " " + buf.ReadInt()).ToList();
            lock (statsFile) File.AppendAllLines(statsFile, lines);
        }

        public void Logoff(string? name)
        {
            if (name != null) loggedOn.TryRemove(name, out _);
        }
    }
}
