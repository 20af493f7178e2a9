/*
 * Fetches the next analysis job with a GET to the configured RemoteUrl, and turns every failure
 * into NullJob.Instance.
 */
using AnalysisCluster.Shared.Jobs;
using AnalysisCluster.Shared.Worker;
using Microsoft.Extensions.Options;
using System.Text.Json;

namespace AnalysisCluster.Shared.JobRegistry;

public class RemoteJobProvider : IJobProvider
{
    public class Config
    {
        public string RemoteUrl { get; set; } = "";
    }

    private IHttpClientFactory clientFactory;
    private Config options;

    public RemoteJobProvider(IOptions<Config> config, IHttpClientFactory httpClientFactory)
    {
        options = config.Value;
        clientFactory = httpClientFactory;
    }
    /// <summary>
    /// minPriority is not sent, so the remote side alone picks the next job.
    /// </summary>
    public async Task<AAnalysisJob?> GetNext(int minPriority)
    {
        try
        {
            using var client = clientFactory.CreateClient();
            // HTTP errors, bad JSON and a null body all end as NullJob.Instance, so callers never
            // receive null. When an exception occurs, its message is first written to the console.
            AAnalysisJob? job = JsonSerializer.Deserialize<AAnalysisJob>(await client.GetStringAsync(options.RemoteUrl), JsonSerializerOpts.Default);
            if (job == null)
            {
                return NullJob.Instance;
            }
            return job;
        }
        catch(Exception ex)
        {
            Console.WriteLine(ex.Message);
            return NullJob.Instance;
        }
    }

}
