/*
 * Checks AwsSpotEvictionDetector against a local HTTP server reached through the AWS_METADATA_URL
 * environment variable. Before anything is stored at the spot instance-action path, the detector
 * reports no eviction. After a JSON action body is PUT there, it returns a notice with the action,
 * the provider name "aws" and the time read as UTC.
 */
using AnalysisCluster.Shared.SpotEviction;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace Tests.AnalysisClusterShared;

public class SpotEvictionTests
{
    [Fact]
    public async Task NotFoundMeansNoEvictionAndAnActionBodyMeansANotice()
    {
        var (app, url) = await StandIn.StandInServer.StartAsync();
        try
        {
            Environment.SetEnvironmentVariable("AWS_METADATA_URL", url);
            var detector = new AwsSpotEvictionDetector(new HttpClient(), NullLogger<AwsSpotEvictionDetector>.Instance);
            Assert.Null(await detector.CheckForEviction(CancellationToken.None));

            using var client = new HttpClient();
            await client.PutAsync(url + "/latest/meta-data/spot/instance-action",
                new StringContent("{\"action\":\"terminate\",\"time\":\"2026-12-13T10:00:00Z\"}"));
            var notice = await detector.CheckForEviction(CancellationToken.None);
            Assert.NotNull(notice);
            Assert.Equal("terminate", notice.Action);
            Assert.Equal("aws", notice.CloudProvider);
            Assert.Equal(new DateTime(2026, 12, 13, 10, 0, 0, DateTimeKind.Utc), notice.EvictionTime.ToUniversalTime());
        }
        finally
        {
            // The environment variable is process-wide, so it is cleared in finally, even after a
            // failed assert, before the server stops.
            Environment.SetEnvironmentVariable("AWS_METADATA_URL", null);
            await app.StopAsync();
        }
    }
}
