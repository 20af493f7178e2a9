/*
 * Runs both speed jobs end to end on a WorkerHost with the real engine. The speed-test job must
 * report that it analysed as many positions as SpeedTestJob.TestPositions holds. The machine-speed
 * job must store exactly one entry, with a positive nodes-per-second value, for its machine type
 * and engine.
 */
using AnalysisCluster.Shared.EngineCatalog;
using AnalysisCluster.Shared.Jobs.MachineSpeed;
using AnalysisCluster.Shared.Jobs.SpeedTest;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Tests.AnalysisClusterShared;

// Two classes, so xunit runs the two long searches (84 s and 60 s) side by side.
public class SpeedTestJobTests
{
    [Fact]
    public async Task SpeedTestAnalysesAllFourteenPositions()
    {
        using var host = new WorkerHost();
        var (id, _) = await host.Start(new SpeedTestJob { EngineName = Engines.Name, MachineType = "srv" });

        var result = Assert.IsType<SpeedTestJobResult>(await host.Result(id, 150));
        Assert.Equal(SpeedTestJob.TestPositions.Length, result.PositionsAnalyzed);
    }
}

public class MachineSpeedJobTests
{
    [Fact]
    public async Task MachineSpeedSavesAPositiveNpsForItsMachineAndEngine()
    {
        var speeds = new MemorySpeeds();
        // WorkerHost invokes the configure callback after its own registrations, so this in-memory
        // singleton is the IMachineSpeedService that DI hands to the handler.
        using var host = new WorkerHost(s => s.AddSingleton<IMachineSpeedService>(speeds));
        var (id, _) = await host.Start(new MachineSpeedJob { EngineName = Engines.Name, MachineType = "srv" });

        Assert.IsType<MachineSpeedJobResult>(await host.Result(id, 120));
        var speed = Assert.Single(speeds.Speeds);
        Assert.Equal(("srv", Engines.Name), (speed.MachineType, speed.EngineName));
        Assert.True(speed.NPS > 0);
    }
}
