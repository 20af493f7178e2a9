// Stand-in for the cloud's engine catalog service (not the real one): GET /api/enginecatalog/v2 answers
// RemoteEngineCatalogService with the EngineCatalog held in data/catalog.json (offers with their offer and server ids
// and prices, the engines, and the measured machine speeds keyed on (machineType = item serverId, engineName = engineID)).
using System.Text.Json;
using AnalysisCluster.Shared.EngineCatalog;

namespace StandIn;

public static class Catalog
{
    public static void Map(WebApplication app, string dataDir)
    {
        app.MapGet("/api/enginecatalog/v2", () => Results.Json(Load(dataDir)));
    }

    /// <summary>Reads the catalog file; the engine hub looks its offers up here too.</summary>
    public static EngineCatalog Load(string dataDir)
        => JsonSerializer.Deserialize<EngineCatalog>(File.ReadAllText(Path.Combine(dataDir, "catalog.json")), JsonSerializerOptions.Web)!;
}
