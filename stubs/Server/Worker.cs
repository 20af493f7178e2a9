// Stand-in server area (see Program.cs) for the cluster's worker side: not the real cluster. It answers the spot
// instance metadata calls of AwsSpotEvictionDetector (a session token, then the instance action: 404 while none is set).
// A test's own PUT of an action body to the instance-action path schedules an eviction.
namespace StandIn;

public static class Worker
{
    public static void Map(WebApplication app, string dataDir)
    {
        var tokens = new System.Collections.Concurrent.ConcurrentDictionary<string, DateTime>();
        string? spotAction = null;

        app.MapPut("/latest/api/token", (HttpRequest request) =>
        {
            if (!int.TryParse(request.Headers["X-aws-ec2-metadata-token-ttl-seconds"], out int ttl)) return Results.BadRequest();
            string token = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            tokens[token] = DateTime.UtcNow.AddSeconds(ttl);
            return Results.Text(token);
        });
        app.MapGet("/latest/meta-data/spot/instance-action", (HttpRequest request) =>
        {
            string token = request.Headers["X-aws-ec2-metadata-token"].ToString();
            if (!tokens.TryGetValue(token, out var until) || until < DateTime.UtcNow) return Results.Unauthorized();
            return spotAction is null ? Results.NotFound() : Results.Text(spotAction, "application/json");
        });
        app.MapPut("/latest/meta-data/spot/instance-action", async (HttpRequest request) =>
        {
            spotAction = await new StreamReader(request.Body).ReadToEndAsync();
            return Results.Ok();
        });
    }
}
