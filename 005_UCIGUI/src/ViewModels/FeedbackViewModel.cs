/*
 * Collects a feedback message and category, sends them through the feedback service, then
 * navigates back to the engine view. SubmitCommand is enabled only while the message has
 * non-whitespace text and no submission is running. IsSubmitting stays true for the whole
 * submission, so repeated clicks are blocked until it ends. CancelCommand navigates back without
 * sending anything.
 */
using AnalysisCluster.Shared.Feedback;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;
using static ReactiveUI.ReactiveCommand;
using UCIGUI.Feedback;
using UCIGUI.Routing;

namespace UCIGUI.ViewModels;

public partial class FeedbackViewModel: ViewModelBase
{
    private readonly IFeedbackService feedbackService;
    private readonly Router<ViewModelBase> router;

    [Reactive]
    public partial string? Message { get; set; }

    public FeedbackViewModel(IFeedbackService feedbackServ, Router<ViewModelBase> rout)
    {
        Message = string.Empty;

        Categories = new List<FeedbackCategoryItem>
        {
            new(FeedbackCategory.BugReport, "Bug Report"),
            new(FeedbackCategory.FeatureRequest, "Feature Request"),
            new(FeedbackCategory.GeneralFeedback, "General Feedback"),
            new(FeedbackCategory.Other, "Other")
        };

        feedbackService = feedbackServ;
        router = rout;

        // Index 2 refers to General Feedback only because of the order of the list above.
        SelectedCategoryItem = Categories[2]; // Default to "General Feedback"

        var canSubmit = this.WhenAnyValue(
            x => x.Message,
            x => x.IsSubmitting,
            (message, isSubmitting) =>
                !string.IsNullOrWhiteSpace(message) && !isSubmitting);

        SubmitCommand = ReactiveCommand.CreateFromTask(SubmitFeedback, canSubmit);
        CancelCommand = ReactiveCommand.Create(Cancel);
    }

    [Reactive]
    public partial FeedbackCategoryItem? SelectedCategoryItem { get; set; }

    [Reactive]
    public partial bool IsSubmitting { get; set; }

    [Reactive]
    public partial string? StatusMessage { get; set; }

    public List<FeedbackCategoryItem> Categories { get; }

    public ReactiveCommand<Unit, Unit> SubmitCommand { get; }
    public ReactiveCommand<Unit, Unit> CancelCommand { get; }

    private async Task SubmitFeedback()
    {
        try
        {
            IsSubmitting = true;
            StatusMessage = null;

            // A null selection falls back to GeneralFeedback.
            var category = SelectedCategoryItem?.Category ?? FeedbackCategory.GeneralFeedback;

            await feedbackService.SubmitFeedbackAsync(Message!, category);

            StatusMessage = "Feedback submitted successfully!";

            // The success text stays visible for two seconds before navigation, and IsSubmitting
            // remains true throughout that wait.
            await Task.Delay(2000); // Show success message briefly

            // Navigate back to engine view
            router.GoTo<EngineViewModel>();
        }
        catch (Exception ex)
        {
            // On failure the view stays open with the error text and the message unchanged; the
            // finally block then re-enables submitting so the user can retry.
            StatusMessage = $"Failed to submit feedback: {ex.Message}";
        }
        finally
        {
            IsSubmitting = false;
        }
    }

    private void Cancel()
    {
        router.GoTo<EngineViewModel>();
    }
    
}
