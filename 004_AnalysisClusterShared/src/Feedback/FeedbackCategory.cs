/*
 * Categories a user can choose when submitting feedback.
 */
namespace AnalysisCluster.Shared.Feedback
{
    public enum FeedbackCategory
    {
        BugReport,
        FeatureRequest,
        GeneralFeedback,
        Other
    }
}
