/*
 * Sends job progress and final results as JSON over HTTP POST to the configured progress or result
 * address, and retries failed sends. The single-argument constructor creates its own HttpClient,
 * while the other constructor uses the caller's client.
 */
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using AnalysisCluster.Shared.Jobs;

namespace AnalysisCluster.Shared.ResultPostBacks;

public class UrlJobResultPostBack : IJobResultPostBack
{
    public class Config
    {
        public string ProgressUrl { get; set; } = "";
        public string ResultUrl { get; set; } = "";
        public string EvictionNotificationUrl { get; set; } = "";
    }

    private readonly Config options;
    private readonly HttpClient httpClient;

    public UrlJobResultPostBack(Config config, HttpClient client)
    {
        options = config;
        httpClient = client;
    }

    public UrlJobResultPostBack(Config config) : this(config, new HttpClient())
    {
    }

    public async Task PostProgress(JobResult progress)
    {
        await Post(options.ProgressUrl, progress);
    }

    public async Task PostResult(JobResult result)
    {
        await Post(options.ResultUrl, result);
    }

    private async Task Post(string url, JobResult result)
    {
        var tryCnt = 0;
        while (tryCnt < 3)
        {
            try
            {
                // The body is built inside the try on every attempt, so a serialization error also
                // counts as a failed attempt, and each retry sends new content.
                StringContent stringContent = new StringContent(JsonSerializer.Serialize(result, JsonSerializerOpts.Default), Encoding.UTF8, "application/json");

                // Exceptions and replies with an error status code both count as failures.
                using var response = await httpClient.PostAsync(url, stringContent);
                response.EnsureSuccessStatusCode();

                return;
            }
            catch
            {
                tryCnt += 1;
                // The exception is rethrown after the third failure, so at most three attempts are
                // made.
                if (tryCnt == 3)
                    throw;
                // The wait grows linearly: 1000 ms after the first failure and 2000 ms after the
                // second.
                await Task.Delay(1000 * tryCnt);
            }
        }
    }
}
