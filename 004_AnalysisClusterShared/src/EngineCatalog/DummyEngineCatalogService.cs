/*
 * Serves a fixed, in-code engine catalog of seven priced items, six machine speeds for one machine
 * type and three engines. Every caller gets the same instance.
 */
using AnalysisCluster.Shared.Plan;

namespace AnalysisCluster.Shared.EngineCatalog;

public class DummyEngineCatalogService : IEngineCatalogService
{
    /// <summary>
    /// One static, publicly writable instance is returned on every call, so a change any caller
    /// makes is seen by all later callers. The NPS figures double with cores, from 1,000,000 for
    /// Engine 2 to 16,000,000 for Engine 32, but Engine 48 gets 30,000,000 rather than 32,000,000.
    /// </summary>
    public static EngineCatalog EngineCatalog = new()
    {
        Items = new List<EngineCatalogItem>
        {
            new()
            {
                // Two items share the name Engine 2 with the same cores and prices, and only this
                // first one sets FreePremium.
                Name = "Engine 2",
                Cores = 2,
                PricePerHour = 0.02M,
                PricePerMinute = 0.0002M,
                FreePremium = true
            },
            new()
            {
                Name = "Engine 2",
                Cores = 2,
                PricePerHour = 0.02M,
                PricePerMinute = 0.0002M
            },
            new()
            {
                Name = "Engine 4",
                Cores = 4,
                PricePerHour = 0.03M,
                PricePerMinute = 0.0003M

            },
            new()
            {
                Name = "Engine 8",
                Cores = 8,
                PricePerHour = 0.04M,
                PricePerMinute = 0.0004M

            },
            new()
            {
                Name = "Engine 16",
                Cores = 16,
                PricePerHour = 0.05M,
                PricePerMinute = 0.0005M

            },
            new()
            {
                Name = "Engine 32",
                Cores = 32,
                PricePerHour = 0.06M,
                PricePerMinute = 0.0006M

            },
            new()
            {
                Name = "Engine 48",
                Cores = 48,
                PricePerHour = 0.07M,
                PricePerMinute = 0.0007M
            }
        },
        MachineSpeeds = new List<EngineSpeed>
        {
            new("Machine 1", "Engine 2", 1000000),
            new("Machine 1", "Engine 4", 2000000),
            new("Machine 1", "Engine 8", 4000000),
            new("Machine 1", "Engine 16", 8000000),
            new("Machine 1", "Engine 32", 16000000),
            new("Machine 1", "Engine 48", 30000000)
        },
        Engines = new List<EngineCatalogEngine> 
        {
            new()
            {
                // The engine list is separate from the priced items: Engine 1 and Engine 3 have no
                // item of the same name, and only Engine 3 needs a GPU.
                EngineID = "Engine 1",
                DisplayName = "Engine 1D",
                NeedsGPU = false
            },
            new()
            {
                EngineID = "Engine 2",
                DisplayName = "Engine 2D",
                NeedsGPU = false
            },
            new()
            {
                EngineID = "Engine 3",
                DisplayName = "Engine 3D",
                NeedsGPU = true
            },
        }
    };
    /// <summary>
    /// Both parameters are ignored, and the completed task holds the shared static instance, not a
    /// copy.
    /// </summary>
    public Task<EngineCatalog> GetEngineCatalog(bool isAdmin, List<Guid>? userPlanIds = null)
        => Task.FromResult(EngineCatalog);
}
