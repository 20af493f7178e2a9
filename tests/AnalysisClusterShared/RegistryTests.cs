using AnalysisCluster.Shared.JobRegistry;
using AnalysisCluster.Shared.Jobs;
using AnalysisCluster.Shared.Jobs.Position;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Xunit;

namespace Tests.AnalysisClusterShared;

public class RegistryTests
{
    [Fact]
    public async Task InMemoryRegistryHandsOutReturnsWatchesAndFinishesJobs()
    {
        var registry = new InMemoryJobRegistry([]);
        Guid id = await registry.AddJob(new PositionAnalysisJob { FEN = "f" });

        // GetNext hands out the one queued job once. With nothing left, it returns the shared
        // NullJob instance rather than null.
        Assert.Equal(id, (await registry.GetNext(0))!.JobId);
        Assert.Same(NullJob.Instance, await registry.GetNext(0));
        // ReturnJob puts the handed-out job back in the queue, so it can be taken again.
        await registry.ReturnJob(id);
        Assert.Equal(id, (await registry.GetNext(0))!.JobId);

        var updates = new List<AAnalysisJob>();
        // The callback receives the job whenever it changes. Here it gets exactly one update, the
        // finished job.
        Task watching = registry.WatchJob(id, updates.Add);
        Task finishing = registry.EnsureFinished([id]);
        await registry.AddProgress(new PositionAnalysisJobResult { JobId = id });
        // A progress entry does not finish the job, so the finish wait stays pending until
        // AddResult.
        Assert.False(finishing.IsCompleted);
        await registry.AddResult(new PositionAnalysisJobResult { JobId = id });
        await finishing.WaitAsync(TimeSpan.FromSeconds(5));
        await watching.WaitAsync(TimeSpan.FromSeconds(5));
        Assert.True(Assert.Single(updates).IsFinished);
        Assert.Single(await registry.GetProgresses(id));

        Guid deleted = await registry.AddJob(new PositionAnalysisJob());
        await registry.DeleteJob(deleted);
        Assert.True((await registry.GetJob(deleted))!.IsDeleted);
        // A deleted job is never handed out, and watching it returns within a second instead of
        // waiting for a result.
        Assert.Same(NullJob.Instance, await registry.GetNext(0));
        await registry.WatchJob(deleted, updates.Add).WaitAsync(TimeSpan.FromSeconds(1));
    }

    [Fact]
    public async Task RemoteRegistryRoundTripsThroughTheServer()
    {
        var (app, url) = await StandIn.StandInServer.StartAsync();
        try
        {
            using var services = new ServiceCollection().AddHttpClient().BuildServiceProvider();
            var registry = new RemoteJobRegistry(Options.Create(new RemoteJobRegistry.Config { BaseUrl = url }), services.GetRequiredService<IHttpClientFactory>());

            Guid id = await registry.AddJob(new PositionAnalysisJob { FEN = "f", Depth = 5 });
            var job = Assert.IsType<PositionAnalysisJob>(await registry.GetJob(id));
            Assert.Equal(("f", 5), (job.FEN, job.Depth));
            // An unknown id yields null, not an error.
            Assert.Null(await registry.GetJob(Guid.NewGuid()));

            var updates = new List<AAnalysisJob>();
            Task watching = registry.WatchJob(id, updates.Add);
            await Task.Delay(2500); // the watcher's first looks, while the job does not change: no update
            await registry.AddProgress(new PositionAnalysisJobResult { JobId = id, FEN = "f" });
            await registry.AddResult(new PositionAnalysisJobResult { JobId = id, FEN = "f" });
            await registry.EnsureFinished(job).WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal("f", Assert.IsType<PositionAnalysisJobResult>(await registry.GetResult(id)).FEN);
            Assert.Single(await registry.GetProgresses(id));
            await watching.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.True(Assert.Single(updates).IsFinished);

            Guid other = await registry.AddJob(new PositionAnalysisJob());
            // The remote DeleteJob takes a job object, and only its JobId is set here.
            await registry.DeleteJob(new PositionAnalysisJob { JobId = other });
            Assert.True((await registry.GetJob(other))!.IsDeleted);
        }
        finally
        {
            // Stopping inside finally shuts the server down even when an assertion fails.
            await app.StopAsync();
        }
    }
}
