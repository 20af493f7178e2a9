/*
 * Admin read access to user feedback. It returns all feedback, or only the feedback from one
 * username or in one FeedbackCategory.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Feedback
{
    public interface IAdminFeedbackService
    {
        Task<IEnumerable<UserFeedback>> GetAllFeedbackAsync();
        Task<IEnumerable<UserFeedback>> GetFeedbackByUserAsync(string username);
        Task<IEnumerable<UserFeedback>> GetFeedbackByCategoryAsync(FeedbackCategory category);
    }
}
