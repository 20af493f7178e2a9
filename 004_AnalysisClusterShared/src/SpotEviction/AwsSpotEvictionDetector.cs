/*
 * Polls the EC2 instance metadata service for a pending spot interruption and turns it into an
 * eviction notice. Each check first obtains an IMDSv2 session token via PUT, which is cached and
 * reused until shortly before it expires. It then GETs the instance-action document with that
 * token in a header. A missing token, a 404, cancellation or an HTTP failure all yield null, so
 * callers see "no notice" and "could not check" alike.
 */
using System.Net;
using System.Net.Http.Json;
using Microsoft.Extensions.Logging;

namespace AnalysisCluster.Shared.SpotEviction;

public class AwsSpotEvictionDetector : ISpotEvictionDetector
{
    /// <summary>
    /// The metadata service's address; the environment variable AWS_METADATA_URL points it elsewhere.
    /// </summary>
    private readonly string metadataUrl = Environment.GetEnvironmentVariable("AWS_METADATA_URL") ?? "http://169.254.169.254";
    /// <summary>
    /// Both endpoints are built from metadataUrl on each access, so the environment override
    /// applies to token and action requests alike.
    /// </summary>
    private string TokenUrl => metadataUrl + "/latest/api/token";
    private string SpotActionUrl => metadataUrl + "/latest/meta-data/spot/instance-action";
    /// <summary>
    /// Lifetime requested for each token, sent as the TTL header in GetToken.
    /// </summary>
    private const int TokenTtlSeconds = 300;

    private readonly HttpClient httpClient;
    private readonly ILogger<AwsSpotEvictionDetector> logger;

    private string? cachedToken;
    private DateTime tokenExpiry = DateTime.MinValue;

    public string CloudProvider => "aws";

    public AwsSpotEvictionDetector(HttpClient httpClient, ILogger<AwsSpotEvictionDetector> logger)
    {
        this.httpClient = httpClient;
        this.logger = logger;
        // Changes the timeout on the supplied client itself, which affects every other user of
        // that instance. HttpClient rejects this change once the client has started sending
        // requests.
        this.httpClient.Timeout = TimeSpan.FromSeconds(2);
    }

    public async Task<SpotEvictionNotice?> CheckForEviction(CancellationToken cancellationToken)
    {
        try
        {
            var token = await GetToken(cancellationToken);
            // A failed token fetch is already logged in GetToken and is reported here as no
            // notice.
            if (token == null) return null;

            using var request = new HttpRequestMessage(HttpMethod.Get, SpotActionUrl);
            request.Headers.Add("X-aws-ec2-metadata-token", token);

            var response = await httpClient.SendAsync(request, cancellationToken);

            // The metadata service answers 404 while no interruption is scheduled, which is the
            // normal case.
            if (response.StatusCode == HttpStatusCode.NotFound)
                return null;

            // Other error statuses throw HttpRequestException, which is caught below and mapped to
            // null.
            response.EnsureSuccessStatusCode();

            var action = await response.Content.ReadFromJsonAsync<AwsSpotAction>(cancellationToken);
            if (action == null) return null;

            return new SpotEvictionNotice(
                Action: action.Action,
                EvictionTime: DateTime.Parse(action.Time),
                CloudProvider: "aws"
            );
        }
        catch (OperationCanceledException)
        {
            // Covers both the caller's cancellation and the client's 2-second timeout, which also
            // surfaces as an OperationCanceledException.
            return null;
        }
        catch (HttpRequestException)
        {
            return null;
        }
    }

    private async Task<string?> GetToken(CancellationToken cancellationToken)
    {
        // Skips the PUT while a token is cached and not yet past its early expiry.
        if (cachedToken != null && DateTime.UtcNow < tokenExpiry)
            return cachedToken;

        try
        {
            using var request = new HttpRequestMessage(HttpMethod.Put, TokenUrl);
            request.Headers.Add("X-aws-ec2-metadata-token-ttl-seconds", TokenTtlSeconds.ToString());

            var response = await httpClient.SendAsync(request, cancellationToken);
            response.EnsureSuccessStatusCode();

            cachedToken = await response.Content.ReadAsStringAsync(cancellationToken);
            // Expiry is set 30 s before the real TTL, so a token fetched at time T is reused only
            // until T + 270 s.
            tokenExpiry = DateTime.UtcNow.AddSeconds(TokenTtlSeconds - 30);

            return cachedToken;
        }
        catch (Exception ex)
        {
            logger.LogWarning(1013, ex, "Failed to get IMDSv2 token");
            // Clearing the token makes the next check request a fresh one.
            cachedToken = null;
            return null;
        }
    }

    private class AwsSpotAction
    {
        [System.Text.Json.Serialization.JsonPropertyName("action")]
        public string Action { get; set; } = "";

        [System.Text.Json.Serialization.JsonPropertyName("time")]
        public string Time { get; set; } = "";
    }
}
