using AnalysisCluster.Shared.Feedback;

namespace UCIGUI.ViewModels;

/// <summary>
/// Display item for feedback category dropdown
/// </summary>
public record FeedbackCategoryItem(FeedbackCategory Category, string DisplayName);
