/*
 * Implements the job registry as HTTP calls to endpoints under BaseUrl, sending and reading JSON
 * with JsonSerializerOpts.Default. Each call creates a client from the factory and disposes it
 * afterwards. Watching a job and waiting for it both poll GetJob and GetResult once per second.
 */
using AnalysisCluster.Shared.Jobs;
using AnalysisCluster.Shared.Worker;
using Microsoft.Extensions.Options;
using System.Text.Json;

namespace AnalysisCluster.Shared.JobRegistry;

public class RemoteJobRegistry : IJobRegistry
{
    /// <summary>
    /// BaseUrl is joined to paths by plain concatenation, so a trailing slash on BaseUrl produces a
    /// double slash.
    /// </summary>
    public class Config 
    {
        public string BaseUrl { get; set; } = "";
    }
    
    private IHttpClientFactory clientFactory;
    private Config options;
    
    public RemoteJobRegistry(IOptions<Config> config, IHttpClientFactory httpClientFactory) 
    {
        options = config.Value;
        clientFactory = httpClientFactory;
    }
    public async Task<Guid> AddJob(AAnalysisJob job)
    {
       var url = options.BaseUrl + "/api/jobs/create";  
       // The new job's Guid is read from the JSON response body.
       return await Post<AAnalysisJob, Guid>(url, job);
    }

    /// <summary>
    /// The send is awaited and a non-success response status throws.
    /// </summary>
    public Task AddProgress(JobResult progress)
    {
        var url = options.BaseUrl + "/api/jobs/progress";  
        return Post<JobResult>(url, progress);
    }

    public Task AddResult(JobResult result)
    {
        var url = options.BaseUrl + "/api/jobs/result";
        return Post<JobResult>(url, result);
    }

    public Task<AAnalysisJob?> GetJob(Guid guid)
    {
        var url = $"{options.BaseUrl}/api/jobs/getjob/{guid}";
        // The job ID goes into the path; a JSON null body yields null.
        return Get<AAnalysisJob?>(url);
    }

    public async Task<IEnumerable<JobResult>> GetProgresses(Guid jobId)
    {
        var url = $"{options.BaseUrl}/api/jobs/getprogresses/{jobId}";
        var result = await Get<IEnumerable<JobResult>>(url);
        // A null body becomes an empty sequence, so callers never see null.
        if (result == null)
        {
            return [];
        }
        return result;
    }

    public async Task<QueueSizeServerId?> GetQueueSizeServerId()
    {
        var url = options.BaseUrl + "/api/jobs/queuestatsserverid";  
        var result = await Get<QueueSizeServerId>(url);
        // A null body becomes an empty QueueSizeServerId.
        if (result == null)
        {
            return new();
        }
        return result;
    }

    public Task<JobResult?> GetResult(Guid jobId)
    {
        var url = $"{options.BaseUrl}/api/jobs/getresult/{jobId}";
        return Get<JobResult?>(url);
    }
    private async Task<T?> Get<T>(HttpClient client, string url)
    {
        // GetStringAsync throws HttpRequestException on a non-success status, so every Get fails
        // with an exception instead of returning null.
        var json = await client.GetStringAsync(url);
        return JsonSerializer.Deserialize<T>(json, JsonSerializerOpts.Default);    
    }

    private async Task<T?> Get<T>(string url)
    {
        // A fresh client is created for each call and disposed when the method returns.
        using var client = clientFactory.CreateClient();
        return await Get<T>(client, url);
    }

    private async Task<TResult?> Post<T, TResult>(HttpClient client, string url, T obj)
    {
        string jsonObj = JsonSerializer.Serialize(obj, JsonSerializerOpts.Default);
        // The body is sent as StringContent, which by default is UTF-8 text/plain, not
        // application/json.
        var httpResponse = await client.PostAsync(url, new StringContent(jsonObj));
        // The body is parsed whatever the status code, and a non-JSON error body makes the
        // deserializer throw.
        return JsonSerializer.Deserialize<TResult>(await httpResponse.Content.ReadAsStringAsync(), JsonSerializerOpts.Default);    
    }

    private async Task<TResult?> Post<T, TResult>(string url, T obj)
    {
        using var client = clientFactory.CreateClient();
        return await Post<T, TResult>(client, url, obj);
    }

    private async Task Post<T>(HttpClient client, string url, T obj)
    {
        string jsonObj = JsonSerializer.Serialize(obj, JsonSerializerOpts.Default);
        // The returned task completes once the response arrives; a non-success status throws and
        // the response is disposed.
        using var httpResponse = await client.PostAsync(url, new StringContent(jsonObj));
        httpResponse.EnsureSuccessStatusCode();
    }

    private async Task Post<T>(string url, T obj)
    {
        using var client = clientFactory.CreateClient();
        await Post(client, url, obj);
    }

    public Task IncrementUserCount(Guid jobId, bool isPremium)
    {
        throw new NotImplementedException();
    }

    public Task DecrementUserCount(Guid jobId, bool isPremium)
    {
        throw new NotImplementedException();
    }

    public Task ReturnJob(Guid jobGuid)
    {
        var url = $"{options.BaseUrl}/api/jobs/return/{jobGuid}";
        // The Guid is sent twice, in the path and as the JSON body.
        return Post(url, jobGuid);
    }

    public Task DeleteJob(Guid jobGuid)
    {
        var url = $"{options.BaseUrl}/api/jobs/delete/{jobGuid}";
        // As with ReturnJob, the Guid travels in both the path and the body.
        return Post(url, jobGuid);
    }

    /// <summary>
    /// Polls the job every second and calls updateAction whenever it changed, until the job is
    /// gone, finished or deleted.
    /// </summary>
    public async Task WatchJob(Guid jobId, Action<AAnalysisJob> updateAction, CancellationToken cancellationToken = default)
    {
        // While last is null, the first poll only records a baseline, so updateAction is not
        // called for the initial state.
        string? last = null;
        try
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                var job = await GetJob(jobId);
                // A missing job ends the watch. HTTP errors from GetJob are not caught here and
                // end it with an exception.
                if (job == null) return;
                // The clock-computed TimeSinceCreation changes every poll, so it is left out of the comparison.
                var node = JsonSerializer.SerializeToNode(job, JsonSerializerOpts.Default)!.AsObject();
                node.Remove(nameof(AAnalysisJob.TimeSinceCreation));
                string json = node.ToJsonString();
                // Jobs are compared as serialized JSON, so a change to any other serialized
                // property triggers the callback.
                if (last != null && json != last) updateAction(job);
                last = json;
                // A job that finishes or is deleted between polls first gets its callback, so
                // watchers receive its final state.
                if (job.IsFinished || job.IsDeleted) return;
                // Cancelling during the delay throws OperationCanceledException, which the outer
                // catch turns into a normal return.
                await Task.Delay(PollIntervalMs, cancellationToken);
            }
        }
        catch (OperationCanceledException) { }
    }

    /// <summary>
    /// Used by both WatchJob and EnsureFinished.
    /// </summary>
    private const int PollIntervalMs = 1000;

    public Task<Guid> IncrementRunningJob<TJob>(TJob job, bool isPremium) where TJob : AAnalysisJob
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Polls until the job has a result, or is gone or deleted.
    /// </summary>
    public async Task EnsureFinished(Guid jobId)
    {
        // Each loop makes two requests and takes no cancellation token, so it keeps waiting for as
        // long as the job exists undeleted without a result.
        while (await GetResult(jobId) == null)
        {
            var job = await GetJob(jobId);
            if (job == null || job.IsDeleted) return;
            await Task.Delay(PollIntervalMs);
        }
    }

    public Task<IEnumerable<AAnalysisJob>> GetUnfinishedJobs()
    {
        throw new NotImplementedException();
    }

    public Task<bool> ReturnJobIfFaulty(Guid jobId)
    {
        throw new NotImplementedException();
    }

    public Task<IEnumerable<AAnalysisJob>> GetJobs(IEnumerable<Guid> ids)
    {
        throw new NotImplementedException();
    }

    public Task EnsureFinished(IEnumerable<Guid> jobIds)
    {
        // Polls every listed job concurrently and finishes when all have finished.
        return Task.WhenAll(jobIds.Select(EnsureFinished));
    }

    public Task<long> CountSuicides(ServerId serverId)
    {
        throw new NotImplementedException();
    }

    public Task<long> CountSuicides(string serverGroup)
    {
        throw new NotImplementedException();
    }

    public Task<long> DeleteSuicideJobs(long max, ServerId serverId)
    {
        throw new NotImplementedException();
    }

    public Task<long> DeleteSuicideJobs(long max, string serverGroup)
    {
        throw new NotImplementedException();
    }

    public Task<QueueSizeByGroup> GetQueueSizeByGroup()
    {
        throw new NotImplementedException();
    }
}
