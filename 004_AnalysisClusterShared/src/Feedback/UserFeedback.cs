/*
 * Records one piece of user feedback with its category, message and GUI version.
 */
namespace AnalysisCluster.Shared.Feedback;

public class UserFeedback
{
    /// <summary>
    /// Each new instance gets a fresh Guid, and a UTC creation time, unless these are set.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Username { get; set; } = string.Empty;
    public FeedbackCategory Category { get; set; }
    public string Message { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
    public string GuiVersion { get; set; } = string.Empty;
}
