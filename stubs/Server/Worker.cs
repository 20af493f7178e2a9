// Stand-in server area (see Program.cs) for the cluster's worker side: not the real cluster. It answers the spot
// instance metadata calls of AwsSpotEvictionDetector (a session token, then the instance action: 404 while none is set).
// A test's own PUT of an action body to the instance-action path schedules an eviction. It also serves the
// /api/jobs/... routes that RemoteJobRegistry calls, over the project's own InMemoryJobRegistry, and is the worker host
// that runs the engine hub's jobs (RunNext): 004's handlers from DI, an engine factory over stockfish per job (its engines
// end with the job), PUBLIC_IP=127.0.0.1, and the analysis cache in memory (InMemoryAnalysisCache).
using System.Text.Json;
using AnalysisCluster.Shared;
using AnalysisCluster.Shared.AnalysisCache;
using AnalysisCluster.Shared.JobRegistry;
using AnalysisCluster.Shared.Jobs;
using AnalysisCluster.Shared.ResultPostBacks;
using ChessFrameWork;

namespace StandIn;

public static class Worker
{
    static readonly JobHandlerRegister register = CreateRegister();

    /// <summary>The worker host's parts: the job registry (its result post-backs come from DI) and what the handlers take.</summary>
    public static void AddServices(IServiceCollection services)
    {
        // DedicatedJobHandler tells the client this address; the engines listen on this machine.
        Environment.SetEnvironmentVariable("PUBLIC_IP", Environment.GetEnvironmentVariable("PUBLIC_IP") ?? "127.0.0.1");
        services.AddSingleton<InMemoryJobRegistry>();
        services.AddSingleton<IJobRegistry>(sp => sp.GetRequiredService<InMemoryJobRegistry>());
        // One engine installation per job's scope: the handler's cache listener is on its engines, which end with the scope.
        services.AddScoped<AnalysisCacheEngineListener>();
        services.AddScoped<IChessEngineFactory>(sp => new StockfishEngineFactory(listener: sp.GetRequiredService<AnalysisCacheEngineListener>()));
        services.AddTransient(sp => sp.GetRequiredService<IChessEngineFactory>().CreateEngine("stockfish"));
        services.AddSingleton<IAnalysisCache, InMemoryAnalysisCache>();
        services.AddSingleton(new HttpClient());
        foreach (Type handlerType in register.GetHandlerTypes()) services.AddTransient(handlerType);
    }

    static JobHandlerRegister CreateRegister()
    {
        var jobHandlerRegister = new JobHandlerRegister();
        jobHandlerRegister.Register(typeof(AAnalysisJob).Assembly);
        return jobHandlerRegister;
    }

    /// <summary>
    /// Takes the next queued job and runs it as a worker: its handler from JobHandlerRegister and DI, its progress and
    /// result through a PostBackPipePostBack into the registry, and the registry's updates of the job (such as
    /// deletion) to the handler; the server's shutdown stops it. The queued jobs behind it run too. When the job has
    /// ended (its result or deletion) the scope ends, and with it the job's engines.
    /// </summary>
    public static async Task RunNext(IServiceScopeFactory scopes)
    {
        using var scope = scopes.CreateScope();
        var registry = scope.ServiceProvider.GetRequiredService<InMemoryJobRegistry>();
        AAnalysisJob job = (await registry.GetNext(0))!;
        if (job is NullJob) return;
        _ = Task.Run(() => RunNext(scopes));
        var handler = (IJobHandler)scope.ServiceProvider.GetRequiredService(register[job.GetType()]);
        var pipe = PostBackPipePostBack<JobResult>.Builder.SetJobId(job.JobId).WriteToJobRegistry(registry).Build();
        Task ended = registry.WatchJob(job, updated => handler.UpdateJob(updated));
        using var stopping = scope.ServiceProvider.GetRequiredService<IHostApplicationLifetime>().ApplicationStopping.Register(() => handler.Stop());
        await handler.Handle(job, pipe);
        await ended;
    }

    public static void Map(WebApplication app, string dataDir)
    {
        var tokens = new System.Collections.Concurrent.ConcurrentDictionary<string, DateTime>();
        string? spotAction = null;
        var registry = app.Services.GetRequiredService<InMemoryJobRegistry>();

        static async Task<T?> Body<T>(HttpRequest request) =>
            JsonSerializer.Deserialize<T>(await new StreamReader(request.Body).ReadToEndAsync(), JsonSerializerOpts.Default);
        static IResult Json<T>(T value) => Results.Text(JsonSerializer.Serialize(value, JsonSerializerOpts.Default), "application/json");

        app.MapPost("/api/jobs/create", async (HttpRequest request) => Json(await registry.AddJob((await Body<AAnalysisJob>(request))!)));
        app.MapPost("/api/jobs/progress", async (HttpRequest request) => { await registry.AddProgress((await Body<JobResult>(request))!); return Results.Ok(); });
        app.MapPost("/api/jobs/result", async (HttpRequest request) => { await registry.AddResult((await Body<JobResult>(request))!); return Results.Ok(); });
        app.MapPost("/api/jobs/return/{id:guid}", async (Guid id) => { await registry.ReturnJob(id); return Results.Ok(); });
        app.MapPost("/api/jobs/delete/{id:guid}", async (Guid id) => { await registry.DeleteJob(id); return Results.Ok(); });
        app.MapGet("/api/jobs/getjob/{id:guid}", async (Guid id) => Json(await registry.GetJob(id)));
        app.MapGet("/api/jobs/getprogresses/{id:guid}", async (Guid id) => Json((await registry.GetProgresses(id)).ToArray()));
        app.MapGet("/api/jobs/getresult/{id:guid}", async (Guid id) => Json(await registry.GetResult(id)));

        app.MapPut("/latest/api/token", (HttpRequest request) =>
        {
            if (!int.TryParse(request.Headers["X-aws-ec2-metadata-token-ttl-seconds"], out int ttl)) return Results.BadRequest();
            string token = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            tokens[token] = DateTime.UtcNow.AddSeconds(ttl);
            return Results.Text(token);
        });
        app.MapGet("/latest/meta-data/spot/instance-action", (HttpRequest request) =>
        {
            string token = request.Headers["X-aws-ec2-metadata-token"].ToString();
            if (!tokens.TryGetValue(token, out var until) || until < DateTime.UtcNow) return Results.Unauthorized();
            return spotAction is null ? Results.NotFound() : Results.Text(spotAction, "application/json");
        });
        app.MapPut("/latest/meta-data/spot/instance-action", async (HttpRequest request) =>
        {
            spotAction = await new StreamReader(request.Body).ReadToEndAsync();
            return Results.Ok();
        });
    }
}

/// <summary>
/// The worker host's analysis cache, in memory: the lines per position, each with the multiPV count it was searched with.
/// </summary>
public class InMemoryAnalysisCache : AnalysisCluster.Shared.AnalysisCache.IAnalysisCache
{
    readonly System.Collections.Concurrent.ConcurrentDictionary<string, List<(int NPvs, ChessFrameWork.EngineSearchInfo Line)>> lines = new();

    public Task AddAnalysis(string fen, int nPvs, ChessFrameWork.EngineSearchInfo pvs, string engineName)
    {
        var list = lines.GetOrAdd(fen, _ => new());
        lock (list) list.Add((nPvs, pvs));
        return Task.CompletedTask;
    }

    /// <summary>The deepest line of each multiPV index, from searches with at least minMultiPv lines.</summary>
    public Task<IEnumerable<ChessFrameWork.EngineSearchInfo>> GetBestAnalysis(string fen, int minDepth, int minMultiPv)
    {
        if (!lines.TryGetValue(fen, out var list)) return Task.FromResult(Enumerable.Empty<ChessFrameWork.EngineSearchInfo>());
        lock (list)
            return Task.FromResult<IEnumerable<ChessFrameWork.EngineSearchInfo>>(list
                .Where(l => l.NPvs >= minMultiPv && l.Line.Depth >= minDepth)
                .GroupBy(l => l.Line.MultiPV).OrderBy(g => g.Key)
                .Select(g => g.MaxBy(l => l.Line.Depth).Line).ToList());
    }

    public Task<long> Count() => Task.FromResult((long)lines.Values.Sum(l => l.Count));
}
