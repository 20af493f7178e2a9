// Stand-in for the feedback service (not the real one): POST /api/feedback, as RemoteFeedbackService sends it, keeps
// each entry as a UserFeedback in data/feedback.json and answers {id, message}. The user comes from the account headers.
using System.Text;
using System.Text.Json;
using AnalysisCluster.Shared.Feedback;

namespace StandIn;

public static class Feedback
{
    record FeedbackRequest(string Message, FeedbackCategory Category, string Version);

    static readonly object fileLock = new();

    public static void Map(WebApplication app, string dataDir)
    {
        app.MapPost("/api/feedback", (HttpRequest request, FeedbackRequest body) =>
        {
            string? username = Caller(request.Headers);
            if (username == null) return Results.Unauthorized();
            var entry = new UserFeedback { Username = username, Message = body.Message, Category = body.Category, GuiVersion = body.Version };
            string path = Path.Combine(dataDir, "feedback.json");
            lock (fileLock)
            {
                var all = File.Exists(path) ? JsonSerializer.Deserialize<List<UserFeedback>>(File.ReadAllText(path), JsonSerializerOptions.Web)! : new();
                all.Add(entry);
                File.WriteAllText(path, JsonSerializer.Serialize(all, JsonSerializerOptions.Web));
            }
            return Results.Json(new { id = entry.Id, message = entry.Message });
        });
    }

    /// <summary>
    /// The user named by the account headers (AccountName64 = base64 of the UTF-8 name, AccountToken), or null.
    /// </summary>
    public static string? Caller(IHeaderDictionary headers)
    {
        string name64 = headers["AccountName64"].ToString(), token = headers["AccountToken"].ToString();
        if (name64 == "" || token == "") return null;
        try { return Encoding.UTF8.GetString(Convert.FromBase64String(name64)); }
        catch (FormatException) { return null; }
    }
}
