using System.Collections.Generic;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Feedback
{
    /// <summary>
    /// Admin queries over all submitted feedback.
    /// </summary>
    public interface IAdminFeedbackService
    {
        Task<IEnumerable<AnalysisCluster.Shared.Database.Feedback.DBO.UserFeedback>> GetAllFeedbackAsync();
        Task<IEnumerable<AnalysisCluster.Shared.Database.Feedback.DBO.UserFeedback>> GetFeedbackByUserAsync(string username);
        Task<IEnumerable<AnalysisCluster.Shared.Database.Feedback.DBO.UserFeedback>> GetFeedbackByCategoryAsync(FeedbackCategory category);
    }
}
