/*
 * Runs analysis jobs end to end through a WorkerHost: a job is started, its progress and result
 * are read back from host.Registry, and deleting its registry entry is what ends a job that would
 * otherwise keep running. The batch and report tests swap in memory services through the host's
 * service callback, then poll the objects those services hold until a deadline, because batch
 * status and report items are written by other code after the job's own result. The dedicated-job
 * tests connect a TCP client to the engine address a job posts as progress and speak UCI to it.
 * They are put in a named xUnit collection, so they run one after another with that collection's
 * other tests rather than in parallel.
 */
using AnalysisCluster.Shared.Batch;
using AnalysisCluster.Shared.Jobs;
using AnalysisCluster.Shared.Jobs.Batch;
using AnalysisCluster.Shared.Jobs.Dedicated;
using AnalysisCluster.Shared.Jobs.Infinite;
using AnalysisCluster.Shared.Jobs.Position;
using AnalysisCluster.Shared.Jobs.Reports;
using AnalysisCluster.Shared.Logs;
using AnalysisCluster.Shared.Reports;
using AnalysisCluster.Shared.Reports.ReportItems;
using AnalysisCluster.Shared.Worker;
using Microsoft.Extensions.DependencyInjection;
using System.Net.Sockets;
using Xunit;

namespace Tests.AnalysisClusterShared;

public class JobTests
{
    /// <summary>
    /// Position after 1.e4 with Black to move. The position, infinite and batch jobs below share
    /// it.
    /// </summary>
    const string Fen = "rnbqkbnr/pppppppp/8/8/4P3/8/PPPP1PPP/RNBQKBNR b KQkq - 0 1";

    [Fact]
    public async Task PositionJobPostsLinesAndAResultWithTheBestLine()
    {
        using var host = new WorkerHost();
        // Start returns the job id and the task handling the job; only the id is needed here,
        // because host.Result waits for the result itself.
        var (id, _) = await host.Start(new PositionAnalysisJob { FEN = Fen, Depth = 8 });

        // The reported line must have the requested Depth of 8 and a first PV move marked valid,
        // and at least one progress entry must have been posted while the search ran.
        var result = Assert.IsType<PositionAnalysisJobResult>(await host.Result(id));
        Assert.Equal(id, result.JobId);
        Assert.Equal(8, result.LineInfo.Depth);
        Assert.NotEmpty(result.LineInfo.PV);
        Assert.True(result.LineInfo.PV[0].Valid);
        Assert.NotEmpty(await host.Registry.GetProgresses(id));
    }

    [Fact]
    public async Task InfiniteAndUnboundedPositionJobsStopWhenTheirRegistryEntryIsDeleted()
    {
        using var host = new WorkerHost();
        // A position job with neither depth nor move time searches until it is stopped.
        foreach (var (job, resultType) in new (AAnalysisJob, Type)[]
            { (new InfiniteAnalysisJob { FEN = Fen, EngineName = Engines.Name, Users = 1 }, typeof(InfiniteJobResult)), (new PositionAnalysisJob { FEN = Fen }, typeof(PositionAnalysisJobResult)) })
        {
            // Neither job has a depth or a time limit, so each one runs until its registry entry
            // is deleted.
            var (id, _) = await host.Start(job);
            // Polling every 100 ms for up to 30 s until the first progress appears shows the
            // engine is searching before the job is stopped.
            var end = DateTime.UtcNow.AddSeconds(30);
            while (!(await host.Registry.GetProgresses(id)).Any() && DateTime.UtcNow < end) await Task.Delay(100);
            // No result may exist yet, because these jobs do not end by themselves.
            Assert.Null(await host.Registry.GetResult(id));

            // Deleting the entry is the stop signal. The result checked next must come from this
            // deletion.
            await host.Registry.DeleteJob(id);

            // Each job must return its own result type, and its depth must be above 0, which shows
            // the work done before the stop is reported.
            var result = Assert.IsAssignableFrom<AnalysisJobResult>(await host.Result(id, 10));
            Assert.IsType(resultType, result);
            Assert.True(result.LineInfo.Depth > 0);
            // The job stays in the registry after deletion and is only flagged IsDeleted.
            Assert.True((await host.Registry.GetJob(id))!.IsDeleted);
        }
    }

    [Fact]
    public async Task BatchOfTwoPositionsAggregatesToCompletedWithLinesAndABadPositionFails()
    {
        // Both batches have two positions and an upper limit of 1 ducat. The first must complete,
        // while the second gets one position the engine cannot use.
        var batches = new MemoryBatchService();
        var batch = await batches.CreateBatch(new Batch { TotalPositions = 2, UpperLimitDucats = 1m, Username = "u" });
        var broken = await batches.CreateBatch(new Batch { TotalPositions = 2, UpperLimitDucats = 1m, Username = "u" });
        var billing = new MemoryBatchBilling();
        // BatchResultAggregatorPostBack is registered as the result postback. It receives each
        // position's result and updates batch status, results and billing.
        using var host = new WorkerHost(s => s
            .AddSingleton<IBatchService>(batches).AddSingleton<IBatchBillingService>(billing)
            .AddSingleton<IJobResultPostBack, BatchResultAggregatorPostBack>());

        // One worker: it takes the next position when the last one is done.
        foreach (int index in new[] { 0, 1 })
            await host.Result((await host.Start(new BatchPositionAnalysisJob { FEN = Fen, EngineName = Engines.Name, BatchId = batch.Id, PositionIndex = index, Depth = 8 })).Id);

        // Batch status is set by the postback, not by host.Result, so it is polled every 100 ms
        // for up to 60 s before it is checked.
        var end = DateTime.UtcNow.AddSeconds(60);
        while (batch.Status != BatchStatus.Completed && DateTime.UtcNow < end) await Task.Delay(100);
        Assert.Equal(BatchStatus.Completed, batch.Status);
        var results = await batches.GetBatchResults(batch.Id);
        Assert.All(results, r => Assert.Equal(PositionStatus.Completed, r.Status));
        Assert.All(results, r => Assert.Equal(8, r.BestLine!.Depth));
        Assert.All(results, r => Assert.NotEmpty(r.AllLines));
        // Billing refunds the unused part of the limit: 1 minus ActualCost. ActualCost must be
        // positive, so the refund is below 1.
        Assert.True(batch.ActualCost > 0);
        Assert.Equal(1m - batch.ActualCost, billing.Refunded);
        // A finalized batch that is checked again is not refunded twice.
        await ((BatchResultAggregatorPostBack)host.Services.GetRequiredService<IJobResultPostBack>()).CheckBatchCompletion(batch.Id);
        Assert.Equal(1m - batch.ActualCost, billing.Refunded);

        // A position the engine can't be given fails, and the batch is only partly done.
        foreach (var (index, fen) in new[] { (0, Fen), (1, "not a position") })
        {
            var (id, handling) = await host.Start(new BatchPositionAnalysisJob { FEN = fen, EngineName = Engines.Name, BatchId = broken.Id, PositionIndex = index, Depth = 8 });
            // The bad position may never produce a result, so the test waits for whichever ends
            // first: the job's handling task or its result.
            await Task.WhenAny(handling, host.Result(id));
        }
        // A batch that is only partly done is detected through CompletedAt being set, not through
        // a Completed status.
        end = DateTime.UtcNow.AddSeconds(60);
        while (broken.CompletedAt == null && DateTime.UtcNow < end) await Task.Delay(100);
        Assert.Equal(BatchStatus.PartiallyCompleted, broken.Status);
        // Only index 1, which holds the unusable text, is marked Failed.
        Assert.Equal(PositionStatus.Failed, (await batches.GetBatchResults(broken.Id)).Single(r => r.PositionIndex == 1).Status);
    }

    [Fact]
    public async Task ReportJobBuildsTheItemsOfThePreviousDayAndSchedulesTheNext()
    {
        // The report day starts at midnight UTC. The job below may start six hours into the
        // following day, and the report covers the day before.
        var day = new DateTime(2026, 12, 12, 0, 0, 0, DateTimeKind.Utc);
        var server = new ServerId("aws", "i-1");
        // Three messages fall on the report day and one on the following day. The last one must
        // not be counted, so it uses an event id and a source that the day's messages also use.
        var logs = new MemoryLogFinder(
            new LogMessage { TimeStamp = day.AddHours(1), Properties = { EventId = { Id = 1010 }, SourceContext = "Worker", ServerId = server } },
            new LogMessage { TimeStamp = day.AddHours(2), Properties = { EventId = { Id = 1010 }, SourceContext = "Worker", ServerId = server } },
            new LogMessage { TimeStamp = day.AddHours(3), Properties = { EventId = { Id = 2001 }, SourceContext = "Scaler", ServerId = server } },
            new LogMessage { TimeStamp = day.AddDays(1).AddHours(1), Properties = { EventId = { Id = 2001 }, SourceContext = "Worker", ServerId = server } });
        var reports = new MemoryReportService();
        using var host = new WorkerHost(s => s
            .AddSingleton<ILogFinder>(logs).AddSingleton<IReportService>(reports)
            .AddTransient<IReportItemGenerator, EventIdReportItemGenerator>()
            .AddTransient<IReportItemGenerator, SourceReportItemGenerator>());

        // DontStartBefore is six hours into the day after the report day. That day is what makes
        // the report cover the previous day.
        var (id, _) = await host.Start(new ReportJob { DontStartBefore = day.AddDays(1).AddHours(6) });

        Assert.IsType<ReportJobResult>(await host.Result(id));
        var events = Assert.Single(reports.Items.OfType<EventIdReportItem>());
        // Per event id, two messages with 1010 and one with 2001 are counted. The next-day 2001
        // message is left out, so the count is 1, not 2.
        Assert.Equal(new Dictionary<int, long> { [1010] = 2, [2001] = 1 }, events.Events);
        Assert.Equal(server, events.ServerId);
        var sources = Assert.Single(reports.Items.OfType<SourceReportItem>());
        // Per source, Worker counts 2, not 3, because the next-day Worker message is outside the
        // day.
        Assert.Equal(new Dictionary<string, long> { ["Worker"] = 2, ["Scaler"] = 1 }, sources.Sources);
        // After finishing, the job must have queued another ReportJob. It is scheduled exactly one
        // day later, at the same six-hour offset.
        var next = Assert.IsType<ReportJob>(await host.Services.GetRequiredService<AnalysisCluster.Shared.JobRegistry.IJobProvider>().GetNext(0));
        Assert.Equal(day.AddDays(2).AddHours(6), next.DontStartBefore);
    }

    [Fact]
    public void ReportSumAddsTheCountsOfKeysInEither()
    {
        // EventCounts are summed per key: 1010 gives 2 + 3 = 5, and 2001, present in one report
        // only, stays 1.
        var sum = new[]
        {
            new Report { EventCounts = { [1010] = 2, [2001] = 1 }, JobTimesCores = { [2] = new() { [5] = 1 } } },
            new Report { EventCounts = { [1010] = 3 }, JobTimesCores = { [2] = new() { [5] = 2 }, [4] = new() { [5] = 4 } } },
        }.SumReports();

        Assert.Equal(new Dictionary<int, long> { [1010] = 5, [2001] = 1 }, sum.EventCounts);
        // JobTimes adds the [5] counts over every core count in JobTimesCores: 1 + 2 from core
        // count 2, plus 4 from core count 4, gives 7.
        Assert.Equal(new Dictionary<int, long> { [5] = 7 }, sum.JobTimes);
    }
}

[Collection("TCP port 8080")]
public class DedicatedJobTests
{
    [Fact]
    public async Task DedicatedJobServesUciOverTcpAndDropsQuitAndIsready()
    {
        // PUBLIC_IP is set before the host starts. The ready result must report it as the engine's
        // address.
        Environment.SetEnvironmentVariable("PUBLIC_IP", "127.0.0.1");
        using var host = new WorkerHost();
        var (id, handling) = await host.Start(new DedicatedJob { ConnectionId = "c1", EngineName = Engines.Name });

        // The engine's address and port arrive as a DedicatedJobReadyResult progress entry, which
        // is polled every 50 ms for up to 30 s.
        DedicatedJobReadyResult? ready = null;
        var end = DateTime.UtcNow.AddSeconds(30);
        while (ready == null && DateTime.UtcNow < end)
        {
            ready = (await host.Registry.GetProgresses(id)).OfType<DedicatedJobReadyResult>().FirstOrDefault();
            await Task.Delay(50);
        }
        Assert.NotNull(ready);
        Assert.Equal("c1", ready.ConnectionId);
        Assert.Equal("127.0.0.1", ready.EngineIpString);

        using var client = new TcpClient();
        await client.ConnectAsync(ready.EngineIpString, ready.EnginePort);
        using var reader = new StreamReader(client.GetStream());
        using var writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
        // Reads lines until one starts with the prefix or the stream ends; a null line at end of
        // stream is still added to the list. One 30 s timeout covers the whole call.
        async Task<List<string>> ReadUntil(string prefix)
        {
            var lines = new List<string>();
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
            string? line;
            do { line = await reader.ReadLineAsync(timeout.Token); lines.Add(line!); } while (line != null && !line.StartsWith(prefix));
            return lines;
        }

        await writer.WriteLineAsync("uci");
        var uci = await ReadUntil("uciok");
        Assert.Contains(uci, l => l.StartsWith("id name"));
        // Only lines that start with a blocked command are dropped, not an option that names one.
        Assert.Contains(uci, l => l.StartsWith("option name Debug Log File"));
        // isready and quit are sent before the search. If quit reached the engine, the following
        // go would get no bestmove, and if isready reached it, readyok would appear among the
        // lines read.
        await writer.WriteLineAsync("isready");
        await writer.WriteLineAsync("quit");
        await writer.WriteLineAsync("position startpos");
        await writer.WriteLineAsync("go depth 5");
        var search = await ReadUntil("bestmove");
        Assert.DoesNotContain("readyok", search);
        // A line starting with "info depth 5" shows the go command reached the engine after the
        // dropped commands.
        Assert.Contains(search, l => l.StartsWith("info depth 5"));

        // Deleting the registry entry must end the handling task within 10 s and leave a
        // DedicatedJobResult.
        await host.Registry.DeleteJob(id);
        await handling.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.IsType<DedicatedJobResult>(await host.Registry.GetResult(id));
    }

    /// <summary>The stockfish processes this process started.</summary>
    static int[] OwnEngines() => System.Diagnostics.Process.GetProcessesByName("stockfish")
        .Where(p => { try { return File.ReadAllText($"/proc/{p.Id}/stat").Split(' ')[3] == $"{Environment.ProcessId}"; } catch (IOException) { return false; } })
        .Select(p => p.Id).ToArray();

    [Fact]
    public void DedicatedFilterPassesTextWrittenInPiecesAsWholeLines()
    {
        // Both writers use "\n" as NewLine, so the expected text can be compared with plain "\n"
        // endings.
        var inner = new StringWriter { NewLine = "\n" };
        var writer = new FilteringTextWriter(inner, new DefaultUciMessageFilter()) { NewLine = "\n" };
        // "info depth ", 3 and the line end arrive in three writes. The filter passes them on only
        // as one whole line.
        writer.Write("info depth ");
        writer.Write(3);
        writer.WriteLine();
        // isready written through Write with its own "\n" is still taken as a whole line and
        // dropped, so it never reaches the inner writer.
        writer.Write("isready\n");
        writer.WriteLine("bestmove e2e4");
        Assert.Equal("info depth 3\nbestmove e2e4\n", inner.ToString());
    }

    [Fact]
    public async Task StandInWorkerCachesADedicatedJobsLinesAndEndsItsEngineWithTheJob()
    {
        var (app, _) = await StandIn.StandInServer.StartAsync();
        await using var _ = app;
        var registry = app.Services.GetRequiredService<AnalysisCluster.Shared.JobRegistry.InMemoryJobRegistry>();
        // OwnEngines keeps only the engine processes whose /proc stat file names this test process
        // as parent. On Linux the fourth field of that file is the parent process id. Taking a
        // snapshot first lets later engines be told apart.
        int[] before = OwnEngines();
        Guid id = await registry.AddJob(new DedicatedJob { ConnectionId = "c1", EngineName = Engines.Name, WriteToAnalysisCache = true });
        // RunNext runs the next job from the registry, which is the dedicated job just added, and
        // completes when that job ends.
        Task running = StandIn.Worker.RunNext(app.Services.GetRequiredService<IServiceScopeFactory>());

        DedicatedJobReadyResult? ready;
        // If RunNext ends before the ready entry appears, the loop stops with ready null, and
        // ready! fails the test at the connect.
        while ((ready = (await registry.GetProgresses(id)).OfType<DedicatedJobReadyResult>().FirstOrDefault()) == null && !running.IsCompleted)
            await Task.Delay(50);
        using var client = new TcpClient();
        await client.ConnectAsync(ready!.EngineIpString, ready.EnginePort);
        using var reader = new StreamReader(client.GetStream());
        await new StreamWriter(client.GetStream()) { AutoFlush = true }.WriteAsync("position startpos\ngo depth 5\n");
        // Reads one line at a time, with a 30 s limit each, until a bestmove line. At end of
        // stream the null-conditional gives null, which is not false, so the loop also stops
        // there.
        while ((await reader.ReadLineAsync().WaitAsync(TimeSpan.FromSeconds(30)))?.StartsWith("bestmove") == false) { }
        // Engine processes started since the snapshot are recorded while the job is still running.
        int[] started = OwnEngines().Except(before).ToArray();
        // WriteToAnalysisCache is set on the job, so the searched lines must have put at least one
        // entry in the analysis cache.
        Assert.True(await app.Services.GetRequiredService<AnalysisCluster.Shared.AnalysisCache.IAnalysisCache>().Count() > 0);

        await registry.DeleteJob(id);
        await running.WaitAsync(TimeSpan.FromSeconds(10));
        // The job must have started exactly one engine, and after the job ends none of the engines
        // it started may still be running.
        Assert.Single(started);
        Assert.Empty(OwnEngines().Intersect(started));
    }
}
