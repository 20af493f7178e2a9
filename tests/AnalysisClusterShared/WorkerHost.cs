using AnalysisCluster.Shared.AnalysisCache;
using AnalysisCluster.Shared.JobRegistry;
using AnalysisCluster.Shared.Jobs;
using AnalysisCluster.Shared.ResultPostBacks;
using ChessFrameWork;
using Microsoft.Extensions.DependencyInjection;

namespace Tests.AnalysisClusterShared;

/// <summary>
/// Joins the worker's parts as a worker host does: the job comes from the registry as IJobProvider, its handler type
/// from JobHandlerRegister and the handler from DI; results go through a PostBackPipePostBack into the registry, and
/// registry updates of the job reach the handler through WatchJob.
/// </summary>
sealed class WorkerHost : IDisposable
{
    static readonly JobHandlerRegister register = CreateRegister();
    readonly List<IJobHandler> handlers = new();

    public ServiceProvider Services { get; }
    public InMemoryJobRegistry Registry => Services.GetRequiredService<InMemoryJobRegistry>();

    public WorkerHost(Action<IServiceCollection>? configure = null)
    {
        var services = new ServiceCollection();
        services.AddLogging();
        services.AddSingleton<InMemoryJobRegistry>();
        services.AddSingleton<IJobRegistry>(sp => sp.GetRequiredService<InMemoryJobRegistry>());
        services.AddSingleton<IJobProvider>(sp => sp.GetRequiredService<InMemoryJobRegistry>());
        services.AddSingleton<IChessEngineFactory>(Engines.Factory);
        services.AddTransient(sp => sp.GetRequiredService<IChessEngineFactory>().CreateEngine(Engines.Name));
        services.AddSingleton<IAnalysisCache, StandIn.InMemoryAnalysisCache>();
        services.AddTransient<AnalysisCacheEngineListener>();
        services.AddSingleton(new HttpClient());
        foreach (Type handlerType in register.GetHandlerTypes()) services.AddTransient(handlerType);
        configure?.Invoke(services);
        Services = services.BuildServiceProvider();
    }

    static JobHandlerRegister CreateRegister()
    {
        var jobHandlerRegister = new JobHandlerRegister();
        jobHandlerRegister.Register(typeof(AAnalysisJob).Assembly);
        return jobHandlerRegister;
    }

    /// <summary>Queues the job, takes the next job from the provider and starts its handler.</summary>
    public async Task<(Guid Id, Task Handling)> Start(AAnalysisJob job)
    {
        Guid id = await Registry.AddJob(job);
        AAnalysisJob next = await Services.GetRequiredService<IJobProvider>().GetNext(0);
        var handler = (IJobHandler)Services.GetRequiredService(register[next.GetType()]);
        handlers.Add(handler);
        var pipe = PostBackPipePostBack<JobResult>.Builder
            .SetJobId(next.JobId)
            .WriteToJobRegistry(Registry)
            .CreateReoccuringJob(Registry, next)
            .Build();
        _ = Registry.WatchJob(next, updated => handler.UpdateJob(updated));
        return (next.JobId, Task.Run(() => handler.Handle(next, pipe)));
    }

    /// <summary>Waits until the registry holds a result for the job.</summary>
    public async Task<JobResult> Result(Guid id, int seconds = 60)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (DateTime.UtcNow < end)
        {
            if (await Registry.GetResult(id) is { } result) return result;
            await Task.Delay(100);
        }
        throw new TimeoutException("no result for job " + id);
    }

    public void Dispose()
    {
        foreach (var handler in handlers) handler.Dispose();
        Services.Dispose();
    }
}

/// <summary>The worker's engine installation: the stand-in factory over 002's ProcessUCIEngine, starting stockfish.</summary>
static class Engines
{
    public const string Name = "stockfish";
    public static readonly IChessEngineFactory Factory = new StandIn.StockfishEngineFactory();
}
