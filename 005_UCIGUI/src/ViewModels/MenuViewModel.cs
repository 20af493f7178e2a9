/*
 * Feeds the sidebar from the user state and the router. Name and premium badge follow the user
 * state, and the two page flags follow the router's current page. Every change of the user record
 * while signed in requests the balance from the account service, and each result updates the
 * balance text and sync time on the UI thread. RefreshUser only replaces the user record and
 * reaches the balance through that same path. Logout clears the user state before routing to the
 * login page.
 */
using System;
using System.Diagnostics;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using UCIGUI.Routing;
using UCIGUI.State;
using ValviNix;
using ValviNix.Messages;

namespace UCIGUI.ViewModels;

/// <summary>
/// The sidebar: the signed-in user with premium badge and ducats balance, and the way to each page. Each new user
/// record (sign-in, AccountManager's 30 s refresh, the refresh button) reloads the balance and the sync time.
/// </summary>
public partial class MenuViewModel : ViewModelBase
{
    private readonly IUserState userState;
    private readonly IAuthClient authClient;
    private readonly ObservableAsPropertyHelper<string> userName;
    private readonly ObservableAsPropertyHelper<bool> userPremium;
    private readonly ObservableAsPropertyHelper<bool> isNotDefault;
    private readonly ObservableAsPropertyHelper<bool> isNotLogged;

    [Reactive] public partial string LastSynced { get; private set; } = string.Empty;
    [Reactive] public partial string UserBalance { get; private set; } = string.Empty;
    public string UserName => userName.Value;
    public bool UserPremium => userPremium.Value;
    /// <summary>False on the default engine page itself.</summary>
    public bool IsNotDefault => isNotDefault.Value;
    /// <summary>False on the login page itself.</summary>
    public bool IsNotLogged => isNotLogged.Value;

    public ReactiveCommand<Unit, Unit> RefreshUser { get; }
    public ReactiveCommand<Unit, Unit> GoEngine { get; }
    public ReactiveCommand<Unit, Unit> GoDefaultEngine { get; }
    public ReactiveCommand<Unit, Unit> GoAbout { get; }
    public ReactiveCommand<Unit, Unit> GoBills { get; }
    public ReactiveCommand<Unit, Unit> SendFeedback { get; }
    public ReactiveCommand<Unit, Unit> Logout { get; }

    public MenuViewModel(IUserState userState, IAuthClient authClient, Router<ViewModelBase> router)
    {
        this.userState = userState;
        this.authClient = authClient;
        userName = userState.WhenAnyValue(x => x.Username, name => name ?? string.Empty)
            .ObserveOn(RxApp.MainThreadScheduler)
            .ToProperty(this, x => x.UserName);
        userPremium = userState.WhenAnyValue(x => x.User, user => user?.IsPremium() ?? false)
            .ObserveOn(RxApp.MainThreadScheduler)
            .ToProperty(this, x => x.UserPremium);
        var page = router.WhenAnyValue(x => x.Current);
        // These two flags are not moved to the UI thread, unlike the user-based properties above;
        // they update on the thread where Current changes.
        isNotDefault = page.Select(p => p is not DefaultEngineViewModel).ToProperty(this, x => x.IsNotDefault);
        isNotLogged = page.Select(p => p is not LoginViewModel).ToProperty(this, x => x.IsNotLogged);

        // The IsLoggedIn filter skips user changes made while not signed in. SelectMany lets a new
        // request start while an older one still runs, so results are applied in the order they
        // complete.
        userState.WhenAnyValue(x => x.User)
            .Where(_ => userState.IsLoggedIn)
            .SelectMany(_ => Observable.FromAsync(LoadBalance).Catch((Exception e) =>
            {
                Trace.WriteLine($"Balance not loaded: {e.Message}");
                return Observable.Empty<string>();
            }))
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(balance =>
            {
                UserBalance = balance;
                LastSynced = $"Last synced {DateTime.Now:HH:mm:ss}";
            });

        RefreshUser = ReactiveCommand.CreateFromTask(async () =>
        {
            // Username and Token are assumed to be set. The new record fires the User observation
            // above again, which reloads the balance.
            userState.User = await authClient.GetUserAsync(userState.Username!, userState.Token!);
        });
        GoEngine = ReactiveCommand.Create(router.GoTo<EngineViewModel>);
        GoDefaultEngine = ReactiveCommand.Create(router.GoTo<DefaultEngineViewModel>);
        GoAbout = ReactiveCommand.Create(router.GoTo<AboutViewModel>);
        GoBills = ReactiveCommand.Create(router.GoTo<BillsViewModel>);
        SendFeedback = ReactiveCommand.Create(router.GoTo<FeedbackViewModel>);
        Logout = ReactiveCommand.Create(() =>
        {
            userState.Logout();
            router.GoTo<LoginViewModel>();
        });
    }

    /// <summary>
    /// The account's ducats, from the account service's credit status.
    /// </summary>
    private async Task<string> LoadBalance()
    {
        var status = await authClient.RequestDucatsTransactionAsync(userState.Username!, userState.Token!,
            ValviNixClientSequences.CmdDucatsCreditStatus, "", "", "", new Ducats(), 0);
        // Cents are padded to two digits: ducat 12 and cent 5 give "12.05".
        return $"{status.ducat}.{status.cent:D2}";
    }
}
