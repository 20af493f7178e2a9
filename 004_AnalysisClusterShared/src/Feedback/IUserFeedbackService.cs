/*
 * Stores one feedback message with its category and GUI version and returns a Guid for it.
 */
using System;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Feedback
{
    public interface IUserFeedbackService
    {
        Task<Guid> SubmitFeedbackAsync(string username, string message, FeedbackCategory category, string guiVersion);
    }
}
