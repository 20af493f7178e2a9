using System.Net.Http.Json;

namespace AnalysisCluster.Shared.EngineCatalog;

/// <summary>
/// Loads the catalog from REMOTEENGINE_URL (else the placeholder host); isAdmin and userPlanIds are not sent.
/// </summary>
public class RemoteEngineCatalogService : IEngineCatalogService
{
    private static string BASEURL => Environment.GetEnvironmentVariable("REMOTEENGINE_URL") ?? "https://remoteengine.example";
    private IHttpClientFactory httpClientFactory;

    public RemoteEngineCatalogService(IHttpClientFactory httpClientFactory)
    {
        this.httpClientFactory = httpClientFactory;
    }
    public async Task<EngineCatalog> GetEngineCatalog(bool isAdmin, List<Guid>? userPlanIds = null)
    {
        // A null JSON body gives an empty catalog; HTTP errors still throw.
        return await httpClientFactory.CreateClient().GetFromJsonAsync<EngineCatalog>(BASEURL + "/api/enginecatalog/v2") ?? new();
    }
}
