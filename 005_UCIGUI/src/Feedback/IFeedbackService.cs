/*
 * Contract for submitting categorized feedback text, yielding a Guid asynchronously.
 */
using AnalysisCluster.Shared.Feedback;
using System;
using System.Threading.Tasks;

namespace UCIGUI.Feedback;

public interface IFeedbackService
{
    Task<Guid> SubmitFeedbackAsync(string message, FeedbackCategory category);
}
