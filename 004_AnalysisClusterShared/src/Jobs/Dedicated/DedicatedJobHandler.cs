/*
 * Lends one engine to a single remote client over raw TCP. Handle creates the engine, resolves the
 * public IP, listens on a fixed port and posts a DedicatedJobReadyResult with the address and
 * port. It then waits up to two minutes for a connection and bridges it to the engine through
 * UCIHost, with UCI filters in both directions. One shared CancellationTokenSource ends the
 * session: Stop cancels it, as does UpdateJob when the job is finished or deleted, a registry
 * check every five minutes, and Handle's finally block. That block also restores the cache
 * listener, stops the engine, closes the stream and posts an empty final result.
 */
using ChessFrameWork;
using ChessFrameWork.Engine;
using AnalysisCluster.Shared.AnalysisCache;
using AnalysisCluster.Shared.JobRegistry;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Jobs.Dedicated
{
  public class DedicatedJobHandler : GenericJobHandler<DedicatedJob, DedicatedJobResult>
  {
    private readonly IChessEngineFactory engineFactory;
    private readonly HttpClient httpClient;
    private readonly ILogger<DedicatedJobHandler> logger;
    private readonly IJobRegistry jobRegistry;
    private readonly AnalysisCacheEngineListener analysisCacheEngineListener;

    /// <summary>
    /// The port is fixed, so only one session per host can bind it; Socket.Bind throws if the port
    /// is already taken.
    /// </summary>
    private const int TcpPort = 8080;
    /// <summary>
    /// 120,000 ms, which is two minutes, to wait for the client to connect.
    /// </summary>
    private const int AcceptTimeoutMs = 120_000;
    /// <summary>
    /// 300,000 ms, which is five minutes, between registry checks on whether the job still exists.
    /// </summary>
    private const int CheckContinueIntervalMs = 300_000;

    /// <summary>
    /// Cancellation is one-way, so once cancelled this handler cannot run another session; a later
    /// Handle call only posts an empty result.
    /// </summary>
    private readonly CancellationTokenSource cts = new();
    private readonly IUciMessageFilter uciFilter = new DefaultUciMessageFilter();
    /// <summary>
    /// Set by Handle so that CheckContinueLoop and the log messages know which job to refer to.
    /// </summary>
    private Guid jobId = Guid.Empty;
    private IChessEngine? engine;
    private Stream? stream;

    public DedicatedJobHandler(IChessEngineFactory chessEngineFactory, HttpClient client, ILogger<DedicatedJobHandler> log, IJobRegistry jobRegist, AnalysisCacheEngineListener analysisCacheListener)
    {
      engineFactory = chessEngineFactory;
      httpClient = client;
      jobRegistry = jobRegist;
      logger = log;
      analysisCacheEngineListener = analysisCacheListener;
    }

    public override Task UpdateJob(DedicatedJob job)
    {
      logger.LogDebug(1, "UpdateJob called for {JobId} (finished={IsFinished}, deleted={IsDeleted})",
        job.JobId, job.IsFinished, job.IsDeleted);
      if (job.IsFinished || job.IsDeleted)
      {
        cts.Cancel();
      }
      return Task.CompletedTask;
    }

    public override Task Stop()
    {
      logger.LogDebug(1, "Stop called for {JobId}", jobId);
      cts.Cancel();
      return Task.CompletedTask;
    }

    public override async Task Handle(DedicatedJob job, IJobResultPostBack<DedicatedJobResult> jobResultPostBack)
    {
      logger.LogDebug(1, "Handle called for {JobId} (finished={IsFinished}, deleted={IsDeleted}, fastStart={IsFastStart})",
        job.JobId, job.IsFinished, job.IsDeleted, job.IsFastStart);

      // Covers a Stop or UpdateJob cancellation that arrived before Handle ran.
      if (job.IsFinished || job.IsDeleted || cts.IsCancellationRequested)
      {
        logger.LogDebug(1, "Job {JobId} already finished/deleted/cancelled, posting empty result", job.JobId);
        await jobResultPostBack.PostResult(new DedicatedJobResult());
        return;
      }

      jobId = job.JobId;
      engine = engineFactory.CreateEngine(job.EngineName);
      if (!job.WriteToAnalysisCache)
      {
        // Detaches the analysis-cache listener so this session's analysis is not written to the
        // cache; the finally block attaches it again.
        engine.RemoveListener(analysisCacheEngineListener);
      }
      logger.LogDebug(1, "Engine created: {EngineName} for {JobId} (writeToAnalysisCache={WriteToAnalysisCache})",
        engine.Name, job.JobId, job.WriteToAnalysisCache);
      // Started before the IP lookup so the registry check covers the whole session; it is awaited
      // only in the finally block.
      var checkTask = CheckContinueLoop();
      try
      {
        var engineIP = await GetPublicIP();
        logger.LogDebug(1, "Public IP: {EngineIP} for {JobId}", engineIP, job.JobId);

        await HandleTcpConnection(job, jobResultPostBack, engineIP);
      }
      finally
      {
        // Cancelling first ends the check loop's delay and any pending accept or UCI loop;
        // otherwise awaiting checkTask below could take up to five minutes.
        cts.Cancel();
        if (!job.WriteToAnalysisCache)
        {
          engine?.AddListener(analysisCacheEngineListener);
        }
        StopEngineSafe();
        CloseStream();
        await checkTask;
        // Posted on every path through Handle, including exceptions, so the job always receives a
        // final result.
        await jobResultPostBack.PostResult(new DedicatedJobResult());
        logger.LogDebug(1, "Handle complete for {JobId}", job.JobId);
      }
    }

    private async Task HandleTcpConnection(
      DedicatedJob job,
      IJobResultPostBack<DedicatedJobResult> jobResultPostBack,
      IPAddress engineIP)
    {
      // The listening socket is disposed when this method returns, so the port is freed after one
      // connection.
      using var socket = CreateSocket(TcpPort);
      socket.Listen();
      // The port is read back from the bound endpoint rather than taken from the constant.
      var port = ((IPEndPoint)socket.LocalEndPoint!).Port;
      logger.LogDebug(1, "TCP listening on port {Port} for {JobId}", port, job.JobId);

      // Sent before accepting, because the client learns the address and port only from this
      // result.
      await jobResultPostBack.PostProgress(new DedicatedJobReadyResult
      {
        ConnectionId = job.ConnectionId,
        EngineIp = engineIP,
        EnginePort = port,
        EngineName = engine!.Name,
        Author = engine.Author,
        IsFastStart = job.IsFastStart,
        IsWebSocket = false
      });
      logger.LogDebug(1, "PostProgress (DedicatedJobReadyResult) sent for {JobId}", job.JobId);

      try
      {
        using var acceptTimeout = new CancellationTokenSource(AcceptTimeoutMs);
        // The accept ends on whichever comes first, the two-minute timeout or session
        // cancellation; both raise OperationCanceledException, which is caught below.
        using var linked = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, acceptTimeout.Token);
        logger.LogDebug(1, "Waiting for TCP accept for {JobId}", job.JobId);
        using var handler = await socket.AcceptAsync(linked.Token);
        logger.LogDebug(1, "TCP connection accepted for {JobId}", job.JobId);
        // ownsSocket is true, so closing the stream also closes the accepted socket.
        stream = new NetworkStream(handler, ownsSocket: true);
        // Closing the stream on cancellation unblocks a read that is waiting on the network.
        using var streamCloseRegistration = cts.Token.Register(CloseStream);
        using var rawReader = new StreamReader(stream);
        // AutoFlush sends each engine response to the client as soon as it is written.
        using var rawWriter = new StreamWriter(stream) { AutoFlush = true };
        using var reader = new FilteringTextReader(rawReader, uciFilter);
        using var writer = new FilteringTextWriter(rawWriter, uciFilter);
        using var uciHost = new UCIHost(engine!, reader, writer);

        logger.LogDebug(1, "Starting DoUCIAsync for {JobId}", job.JobId);
        await uciHost.DoUCIAsync(cts.Token);
        logger.LogDebug(1, "DoUCIAsync completed for {JobId}", job.JobId);
      }
      catch (OperationCanceledException)
      {
        logger.LogDebug(1010, "Operation cancelled for {JobId}", job.JobId);
      }
      catch (Exception ex)
      {
        logger.LogInformation(1010, ex, "Socket connection to DedicatedJobHandler was closed for {JobId}", job.JobId);
      }
    }

    /// <summary>
    /// Every five minutes, cancels the session if the registry no longer returns a DedicatedJob for
    /// jobId or the job is deleted or finished. Any other error is logged and ends the loop without
    /// cancelling the session.
    /// </summary>
    private async Task CheckContinueLoop()
    {
      try
      {
        while (!cts.IsCancellationRequested)
        {
          await Task.Delay(CheckContinueIntervalMs, cts.Token);
          // The type pattern fails for a null result as well, so a missing job also ends the
          // session.
          if (await jobRegistry.GetJob(jobId) is not DedicatedJob j || j.IsDeleted || j.IsFinished)
          {
            logger.LogDebug(1010, "CheckContinue: job gone or finished for {JobId}", jobId);
            cts.Cancel();
            break;
          }
          logger.LogDebug(1, "CheckContinue: job still active for {JobId}", jobId);
        }
      }
      catch (OperationCanceledException) { }
      catch (Exception ex) { logger.LogWarning(2001, ex, "CheckContinue failed for {JobId}", jobId); }
    }

    private void StopEngineSafe()
    {
      try { engine?.Stop(); }
      catch (Exception ex) { logger.LogWarning(2001, ex, "Engine.Stop() failed (engine process may have crashed)"); }
    }

    private void CloseStream()
    {
      try { stream?.Close(); }
      catch (Exception ex) { logger.LogDebug(2001, ex, "Stream close failed for {JobId}", jobId); }
    }

    /// <summary>
    /// IPAddress.Any binds to every IPv4 interface on the given port.
    /// </summary>
    private Socket CreateSocket(int port)
    {
      var endPoint = new IPEndPoint(IPAddress.Any, port);
      var socket = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
      socket.Bind(endPoint);
      return socket;
    }

    /// <summary>
    /// Takes PUBLIC_IP if it is set, either as an IP literal or as a host name resolved to its
    /// first IPv4 address (First throws if there is none). Otherwise it asks an external IPv4 echo
    /// service and trims the trailing newline from the reply.
    /// </summary>
    private async Task<IPAddress> GetPublicIP()
    {
      var envIp = Environment.GetEnvironmentVariable("PUBLIC_IP");
      if (!string.IsNullOrEmpty(envIp))
      {
        if (IPAddress.TryParse(envIp, out var ip)) return ip;
        var hostAddresses = await Dns.GetHostAddressesAsync(envIp);
        return hostAddresses.First(a => a.AddressFamily == AddressFamily.InterNetwork);
      }
      var ipString = await httpClient.GetStringAsync("https://ipv4.icanhazip.com/");
      return IPAddress.Parse(ipString.Trim());
    }

    public override void DisposeImpl()
    {
      stream?.Dispose();
      stream = null;
      cts.Dispose();
    }
  }
}
