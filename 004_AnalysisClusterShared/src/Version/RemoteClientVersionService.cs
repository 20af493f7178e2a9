/*
 * Fetches client builds, the version list and minimum-version details over HTTP from an update
 * server. The base URL comes from the UPDATES_URL environment variable or else a fixed default,
 * and each method creates a client from the injected factory and appends its path to that URL.
 */
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Version;

/// <summary>
/// Implementation of IClientVersionService that uses the remote update server as the
/// canonical source for client versions and metadata.
/// </summary>
public class RemoteClientVersionService : IClientVersionService {
    private readonly IHttpClientFactory httpClientFactory;
    private readonly string baseUrl;

    public RemoteClientVersionService(IHttpClientFactory httpClientFactory) {
        this.httpClientFactory = httpClientFactory;
        // Read once at construction, so changing the variable later does not affect an existing
        // instance.
        this.baseUrl = Environment.GetEnvironmentVariable("UPDATES_URL") ?? "https://updates.example";
    }

    /// <summary>
    /// The stream task is returned unawaited; HTTP failures reach the caller, who also owns and
    /// must dispose the stream.
    /// </summary>
    public Task<Stream> DownloadVersion(string version) {
        var client = httpClientFactory.CreateClient();
        return client.GetStreamAsync($"{baseUrl}/update/download/{version}");
    }

    public async Task<VersionList> GetVersionList() {
        var client = httpClientFactory.CreateClient();
        // A null JSON body becomes an empty list, but request or parse failures still throw.
        return await client.GetFromJsonAsync<VersionList>($"{baseUrl}/update/versions.json") ?? new VersionList();
    }

    /// <summary>
    /// Swallows every exception and returns null, so a failed request and a null body look the same
    /// to callers.
    /// </summary>
    public async Task<MinVersionResponse?> GetMinimumVersionAsync() {
        try {
            var client = httpClientFactory.CreateClient();
            return await client.GetFromJsonAsync<MinVersionResponse>($"{baseUrl}/update/minversion");
        } catch {
            return null;
        }
    }
}
