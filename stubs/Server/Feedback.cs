// Stand-in for the feedback service (not the real one): POST /api/feedback, as RemoteFeedbackService sends it, keeps
// each entry as a UserFeedback in data/feedback.json and answers {id, message}. The user comes from the account headers,
// checked against the account store.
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
            string? username = Caller(dataDir, request.Headers);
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
    /// The account the headers name (AccountName64 = base64 of the UTF-8 user name, AccountToken), when the token was
    /// given to that user by the account store; else null.
    /// </summary>
    public static string? Caller(string dataDir, IHeaderDictionary headers)
    {
        string? user = Accounts.Store(dataDir).UserOf(headers["AccountToken"].ToString());
        try
        {
            string named = Encoding.UTF8.GetString(Convert.FromBase64String(headers["AccountName64"].ToString()));
            return user != null && user.Equals(named, StringComparison.OrdinalIgnoreCase) ? user : null;
        }
        catch (FormatException) { return null; }
    }
}
