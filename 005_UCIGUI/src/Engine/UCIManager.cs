using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using AnalysisCluster.Shared.Billing;
using AnalysisCluster.Shared.DedicatedEngineHub;
using AnalysisCluster.Shared.Jobs.Dedicated;
using AnalysisCluster.Shared.Proxy;
using Microsoft.AspNetCore.SignalR.Client;
using UCIGUI.Http;
using UCIGUI.State;

namespace UCIGUI.Engine;

/// <summary>
/// The program's UCI side. It reads the chess GUI's lines from stdin and answers uci and isready itself; the other
/// commands are tracked and forwarded to the cloud engine once one is connected (and replayed when it connects). The
/// engine is started through the dedicated engine hub (SignalR, {REMOTEENGINE_URL}/dedicatedenginehub), which
/// answers EngineReady with the TCP address of the engine and BillChanged for each change of its bill. Only UCI lines
/// are written to stdout.
/// </summary>
public class UCIManager
{
    private static string baseUrl => Environment.GetEnvironmentVariable("REMOTEENGINE_URL") ?? "https://remoteengine.example";

    public event EngineEventHandler? EngineReady;
    public event EngineEventHandler? ReceivedQuit;
    public event EngineEventHandler? ReceivedUCI;
    public event EngineEventHandler? ReceivedIsReady;
    public event BillChangedEventHandler? BillChanged;

    private readonly IUserState userState;
    private readonly IEngineState engineState;
    private readonly UciStateTracker stateTracker = new();
    private readonly object engineLock = new();
    private readonly object outputLock = new();
    private HubConnection? connection;
    private TcpClient? engineClient;
    private StreamWriter? engineWriter;
    private volatile bool stopped;

    /// <summary>
    /// Name the connected engine gave, empty before one is ready.
    /// </summary>
    public string EngineName { get; private set; } = string.Empty;

    public UCIManager(IUserState userState, IEngineState engineState)
    {
        this.userState = userState;
        this.engineState = engineState;
    }

    /// <summary>
    /// Reads stdin lines in the background until it ends, quit comes or Stop is called.
    /// </summary>
    public void StartReading()
    {
        var input = Console.In;
        stopped = false;
        new Thread(() =>
        {
            string? line;
            while (!stopped && (line = input.ReadLine()) != null)
            {
                if (!HandleLine(line.Trim()))
                    break;
            }
        }) { IsBackground = true, Name = "UCI input" }.Start();
    }

    /// <summary>
    /// Handles one line of the GUI; false after quit.
    /// </summary>
    private bool HandleLine(string line)
    {
        switch (line)
        {
            case "":
                return true;
            case "uci":
                WriteOutput("id name Remoteengine");
                WriteOutput("id author Remoteengine");
                WriteOutput("uciok");
                ReceivedUCI?.Invoke();
                return true;
            case "isready":
                // The engine's filter drops isready, so readyok comes from here. The stored login and the autostart
                // run only while no engine has been asked for, else each isready would start another one.
                if (connection == null)
                    ReceivedIsReady?.Invoke();
                WriteOutput("readyok");
                return true;
            case "quit":
                ReceivedQuit?.Invoke();
                return false;
            default:
                lock (engineLock)
                {
                    stateTracker.TrackCommand(line);
                    SendToEngine(line);
                }
                return true;
        }
    }

    private void WriteOutput(string line)
    {
        lock (outputLock)
        {
            Console.Out.WriteLine(line);
            Console.Out.Flush();
        }
    }

    private void SendToEngine(string line)
    {
        try
        {
            engineWriter?.WriteLine(line);
        }
        catch (Exception e) when (e is IOException or ObjectDisposedException)
        {
            Trace.WriteLine($"Engine connection lost: {e.Message}");
        }
    }

    /// <summary>
    /// Connects to the engine hub with the signed-in account, unless already connected. A failure is traced and
    /// leaves no connection; StartEngine then answers Failed.
    /// </summary>
    public async Task CreateConnection()
    {
        if (connection is { State: HubConnectionState.Connected })
            return;
        if (connection != null)
            await connection.DisposeAsync();
        var hub = new HubConnectionBuilder()
            .WithUrl(baseUrl + "/dedicatedenginehub", options =>
            {
                options.Headers[AccountHttpMessageHandler.AccountNameHeader] = AccountHttpMessageHandler.EncodeName(userState.Username);
                options.Headers[AccountHttpMessageHandler.AccountTokenHeader] = userState.Token ?? "";
            })
            .Build();
        hub.On<DedicatedJobReadyResult>("EngineReady", OnEngineReady);
        hub.On<BillChanged>("BillChanged", bill => BillChanged?.Invoke(bill));
        connection = hub;
        try
        {
            await hub.StartAsync();
        }
        catch (Exception e)
        {
            Trace.WriteLine($"Engine hub connection failed: {e.Message}");
        }
    }

    /// <summary>
    /// Asks the hub to start the offer's engine; on success EngineReady follows.
    /// </summary>
    public async Task<StartEngineResponse> StartEngine(Guid offerId, BillingInterval interval, string engineName)
    {
        if (connection is not { State: HubConnectionState.Connected })
            return new StartEngineResponse { Success = false, Status = StartEngineResponse.ResponseStatus.Failed };
        try
        {
            return await connection.InvokeAsync<StartEngineResponse>("StartEngine", offerId, interval, engineName);
        }
        catch (Exception e)
        {
            Trace.WriteLine($"StartEngine failed: {e.Message}");
            return new StartEngineResponse { Success = false, Status = StartEngineResponse.ResponseStatus.Failed };
        }
    }

    /// <summary>
    /// Connects the data channel to the ready engine, replacing an earlier one (a fast-start engine is followed by the
    /// primary one), replays the GUI's options, position and search to it and relays its lines to stdout.
    /// </summary>
    private async Task OnEngineReady(DedicatedJobReadyResult ready)
    {
        var client = new TcpClient();
        try
        {
            await client.ConnectAsync(ready.EngineIpString, ready.EnginePort);
        }
        catch (SocketException e)
        {
            Trace.WriteLine($"Engine at {ready.EngineIpString}:{ready.EnginePort} not reached: {e.Message}");
            client.Dispose();
            engineState.EngineState = EngineRunState.Waiting;
            return;
        }
        var stream = client.GetStream();
        var reader = new StreamReader(stream);
        lock (engineLock)
        {
            CloseEngine();
            engineClient = client;
            engineWriter = new StreamWriter(stream) { AutoFlush = true };
            foreach (var command in stateTracker.GetReplayCommands())
                SendToEngine(command);
        }
        EngineName = ready.EngineName;
        engineState.JobId = ready.JobId;
        engineState.CurrentJobId = ready.JobId;
        engineState.IsPrimaryEngineReady = !ready.IsFastStart;
        _ = Task.Run(async () =>
        {
            try
            {
                string? line;
                while ((line = await reader.ReadLineAsync()) != null)
                    WriteOutput(line);
            }
            catch (Exception e) when (e is IOException or ObjectDisposedException)
            {
            }
        });
        EngineReady?.Invoke();
    }

    private void CloseEngine()
    {
        engineWriter = null;
        engineClient?.Dispose();
        engineClient = null;
    }

    /// <summary>
    /// Tells the engine the GUI is done: ends the data channel's sending side, so the worker ends the job.
    /// </summary>
    public void SendBye()
    {
        lock (engineLock)
        {
            try
            {
                engineClient?.Client.Shutdown(SocketShutdown.Send);
            }
            catch (Exception e) when (e is SocketException or ObjectDisposedException)
            {
            }
        }
    }

    /// <summary>
    /// Closes the data channel and the hub and stops reading stdin.
    /// </summary>
    public async Task Stop()
    {
        stopped = true;
        lock (engineLock)
            CloseEngine();
        var hub = connection;
        connection = null;
        if (hub != null)
            await hub.DisposeAsync();
    }
}
