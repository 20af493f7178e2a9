/*
 * Holds the state the main window binds to. Sidebar visibility follows the user state's signed-in
 * flag, and the shown page follows the router's Current; each is moved to the UI thread before it
 * reaches a bound property. As the notification service it receives error popups. The dismiss
 * command only hides the popup and leaves the title and text in place.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Avalonia.Threading;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using UCIGUI.Notification;
using UCIGUI.Routing;
using UCIGUI.State;

namespace UCIGUI.ViewModels;

/// <summary>
/// The window: the menu beside the page while signed in, the router's current page, and the error popup.
/// </summary>
public partial class MainWindowViewModel : ViewModelBase, INotificationService
{
    private readonly ObservableAsPropertyHelper<bool> isSidebarVisible;
    private readonly ObservableAsPropertyHelper<ViewModelBase?> currentView;

    public bool IsSidebarVisible => isSidebarVisible.Value;
    public object? SidebarContent { get; }
    public ViewModelBase? CurrentView => currentView.Value;

    [Reactive] public partial bool IsErrorVisible { get; set; }
    [Reactive] public partial string ErrorTitle { get; private set; } = string.Empty;
    [Reactive] public partial string ErrorMessage { get; private set; } = string.Empty;
    public ReactiveCommand<Unit, Unit> DismissErrorCommand { get; }

    public MainWindowViewModel(Router<ViewModelBase> router, IUserState userState, MenuViewModel menu)
    {
        SidebarContent = menu;
        isSidebarVisible = userState.WhenAnyValue(x => x.IsLoggedIn)
            .ObserveOn(RxApp.MainThreadScheduler)
            .ToProperty(this, x => x.IsSidebarVisible);
        currentView = router.WhenAnyValue(x => x.Current)
            .ObserveOn(RxApp.MainThreadScheduler)
            .ToProperty(this, x => x.CurrentView);
        DismissErrorCommand = ReactiveCommand.Create(() => { IsErrorVisible = false; });
    }

    public void ShowNotification(string title, string message)
    {
        // Posted to the UI thread because callers may report from background work. Visibility is
        // set last in the same queued action, so the popup opens with the new title and text
        // already set.
        Dispatcher.UIThread.Post(() =>
        {
            ErrorTitle = title;
            ErrorMessage = message;
            IsErrorVisible = true;
        });
    }
}
