/*
 * Drives the program's view models and windows in Avalonia headless tests that share one Session,
 * which is why every test sits in the Session.Name collection. Services are fetched with
 * Session.Get, asynchronous results are awaited with Session.Until, and most tests first sign in
 * as "player" through the login page. Each test class instance takes the main window view model
 * and its sidebar menu. Tests that change shared state, such as the engine state, settings,
 * standard input or the minimum-version file, put it back in finally blocks so later tests start
 * from the same conditions.
 */
using System.IO.Compression;
using System.Reactive.Linq;
using AnalysisCluster.Shared.Billing;
using AnalysisCluster.Shared.Version;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using ReactiveUI;
using UCIGUI;
using UCIGUI.Account;
using UCIGUI.Engine;
using UCIGUI.Settings;
using UCIGUI.State;
using UCIGUI.Update;
using UCIGUI.ViewModels;
using UCIGUI.Views;
using ValviNix;
using Xunit;

namespace Tests.UCIGUI;

/// <summary>
/// The program's pages through App's own service provider, signed in as the stand-in's unpaid account "player".
/// </summary>
[Collection(Session.Name)]
public class AppTests
{
    /// <summary>
    /// This is the offer id expected for "Engine 4" in the saved favorite engine.
    /// </summary>
    static readonly Guid engine4Offer = Guid.Parse("6f1c1a52-8a43-4a3e-9d55-2b7e0c1f0a02");
    readonly MainWindowViewModel window = Session.Get<MainWindowViewModel>();
    readonly MenuViewModel menu;

    public AppTests()
    {
        Session.PointAtServer();
        // The cast throws if the sidebar holds anything other than a MenuViewModel.
        menu = (MenuViewModel)window.SidebarContent!;
        // This clears an error flag left set by an earlier test, so that a wait on IsErrorVisible
        // cannot pass from a stale value.
        window.IsErrorVisible = false;
    }

    async Task SignIn(bool stayLoggedIn = false)
    {
        // Logging out first makes sign-in start from the same state whatever the previous test
        // left behind.
        Session.Get<AccountManager>().Logout();
        var login = Session.Get<LoginViewModel>();
        (login.Username, login.Password, login.StayLoggedIn) = ("player", "player", stayLoggedIn);
        await login.LoginCommand.Execute();
        Assert.IsType<EngineViewModel>(Session.Page);
    }

    /// <summary>
    /// Activates the page, then waits until its configure view model exists and lists engine names.
    /// Single throws unless exactly one name displays as "Stockfish".
    /// </summary>
    async Task<ConfigureEngineViewModel> LoadCatalog(IActivatableViewModel page, Func<ConfigureEngineViewModel?> configure)
    {
        page.Activator.Activate();
        // The property pattern also covers configure() returning null while the page is still
        // loading.
        await Session.Until(() => configure() is { EngineNames: var names } && names.Any());
        var config = configure()!;
        config.SelectedEngineName = config.EngineNames.Single(e => e.DisplayName == "Stockfish");
        return config;
    }

    [AvaloniaFact]
    public async Task SignInShowsTheEnginePageAndAWrongPasswordTheError()
    {
        Session.Get<AccountManager>().Logout();
        var login = Session.Get<LoginViewModel>();
        (login.Username, login.Password) = ("player", "wrong");
        await login.LoginCommand.Execute();
        Assert.True(login.HasError);
        Assert.False(Session.Get<IUserState>().IsLoggedIn);

        login.Password = "player";
        await login.LoginCommand.Execute();
        Assert.False(login.HasError);
        Assert.IsType<EngineViewModel>(Session.Page);
        // The balance is filled in after the page switch, so the test waits for a non-empty value
        // before comparing.
        await Session.Until(() => window.IsSidebarVisible && window.CurrentView is EngineViewModel && menu.UserBalance != "");
        Assert.Equal(("player", false, "0.00"), (menu.UserName, menu.UserPremium, menu.UserBalance));
    }

    [AvaloniaFact]
    public async Task StoredCredentialsSignInAgainAfterARestart()
    {
        await SignIn(stayLoggedIn: true);
        // A new AccountManager over the same auth client acts as a fresh start that can rely only
        // on stored credentials.
        var restarted = new AccountManager(Session.Get<IAuthClient>());
        Assert.True(await restarted.TryLoginWithStoredCredentials());
        Assert.Equal("player", restarted.Username);
    }

    [AvaloniaFact]
    public async Task ASignInThatWasNotStoredStaysThroughTheStoredLoginCheck()
    {
        await SignIn(stayLoggedIn: false);
        // The stored-login check still succeeds for a session that was never saved, and it keeps
        // the signed-in user.
        Assert.True(await Session.Get<AccountManager>().TryLoginWithStoredCredentials());
        Assert.Equal("player", Session.Get<IUserState>().Username);
    }

    [AvaloniaFact]
    public async Task LogoutReturnsToLoginAndForgetsTheStoredLogin()
    {
        await SignIn(stayLoggedIn: true);
        await menu.Logout.Execute();
        Assert.IsType<LoginViewModel>(Session.Page);
        // After logout, a fresh manager finds no stored login to use.
        Assert.False(await new AccountManager(Session.Get<IAuthClient>()).TryLoginWithStoredCredentials());
        await Session.Until(() => !window.IsSidebarVisible);
    }

    [AvaloniaFact]
    public async Task EveryMenuPageShowsItsViewInTheWindow()
    {
        await SignIn();
        // A real MainWindow is bound to the shared view model and shown, so the tests can inspect
        // its visual tree.
        var mainWindow = new MainWindow { DataContext = window };
        mainWindow.Show();
        // Logout comes last because it leaves the menu and returns to the login view.
        var pages = new (Func<IObservable<System.Reactive.Unit>> Go, Type View)[]
        {
            (() => menu.GoEngine.Execute(), typeof(StartEngineView)),
            (() => menu.GoDefaultEngine.Execute(), typeof(DefaultEngineView)),
            (() => menu.GoAbout.Execute(), typeof(AboutView)),
            (() => menu.GoBills.Execute(), typeof(BillsView)),
            (() => menu.SendFeedback.Execute(), typeof(FeedbackView)),
            (() => menu.Logout.Execute(), typeof(LoginView)),
        };
        // The loop starts only once the menu view is in the tree.
        await Session.Until(() => mainWindow.GetVisualDescendants().OfType<MenuView>().Any());
        foreach (var (go, view) in pages)
        {
            await go();
            await Session.Until(() => mainWindow.GetVisualDescendants().Any(v => v.GetType() == view));
        }
        // Checks that none of the visited pages left a TextBlock whose text begins with "Not
        // Found".
        Assert.DoesNotContain(mainWindow.GetVisualDescendants().OfType<TextBlock>(), t => t.Text?.StartsWith("Not Found") == true);
        Assert.False(window.IsErrorVisible, window.ErrorMessage);
        mainWindow.Close();
    }

    [AvaloniaFact]
    public async Task TheLoadingCountdownTicksOnTheUIThread()
    {
        var state = Session.Get<IEngineState>();
        var loading = Session.Get<LoadingEngineViewModel>();
        var onUiThread = new System.Collections.Concurrent.ConcurrentQueue<bool>();
        // Each property change records whether it was raised on the UI thread.
        loading.PropertyChanged += (_, _) => onUiThread.Enqueue(Dispatcher.UIThread.CheckAccess());
        // The Creating state makes the loading page run its countdown, and the finally block sets
        // it back to Waiting.
        state.EngineState = EngineRunState.Creating;
        try
        {
            // Disposing the activation deactivates the page once two changes have been seen.
            using (loading.Activator.Activate())
                await Session.Until(() => onUiThread.Count >= 2);
        }
        finally
        {
            state.EngineState = EngineRunState.Waiting;
        }
        Assert.All(onUiThread, Assert.True);
    }

    [AvaloniaFact]
    public async Task TheCatalogListsTheOffersWithSpeedsAndAnUnpaidStartIsRefused()
    {
        await SignIn();
        var start = (StartEngineViewModel)((EngineViewModel)Session.Page!).ContentViewModel;
        var config = await LoadCatalog(start, () => start.ConfigureEngineViewModel);
        // Only "Engine 2" is disabled, and the speed shown doubles with the engine number, from
        // 1.5 to 12 MN/s.
        Assert.Equal(new[] { ("Engine 2", "1.5 MN/s", false), ("Engine 4", "3 MN/s", true), ("Engine 8", "6 MN/s", true), ("Engine 16", "12 MN/s", true) },
            config.EngineCatalogItems.Select(i => (i.Name, i.SpeedDisplay, i.IsEnabled)));

        config.SelectedEngineCatalogItem = config.EngineCatalogItems.Single(i => i.Name == "Engine 4");
        // Starting "Engine 4" on the unpaid account must show the ducats error and leave the
        // engine state at Waiting.
        await start.StartCommand.Execute();
        await Session.Until(() => window.IsErrorVisible);
        Assert.Equal("You don't have enough ducats to start this engine", window.ErrorMessage);
        Assert.Equal(EngineRunState.Waiting, Session.Get<IEngineState>().EngineState);
        // The engine manager is stopped so the next test starts with it idle.
        await Session.Get<UCIManager>().Stop();
    }

    [AvaloniaFact]
    public async Task TheDefaultEngineComesBackFromSettingsJsonAndStartsOnIsReady()
    {
        await SignIn(stayLoggedIn: true);
        var defaults = Session.Get<DefaultEngineViewModel>();
        var config = await LoadCatalog(defaults, () => defaults.ConfigureEngineViewModel);
        config.SelectedEngineCatalogItem = config.EngineCatalogItems.Single(i => i.Name == "Engine 4");
        config.StartAutomatically = true;
        await defaults.SaveCommand.Execute();

        // A new SettingsManager reads the saved favorite back: the Daily interval, the "Engine 4"
        // offer, Stockfish, and automatic start turned on.
        Assert.Equal(new FavoriteEngine(BillingInterval.Daily, engine4Offer, "Stockfish", true), new SettingsManager().Settings.FavoriteEngine);
        // A freshly built page with its own SettingsManager must preselect "Engine 4" from the
        // saved settings.
        var reopened = new DefaultEngineViewModel(Session.Get<AnalysisCluster.Shared.EngineCatalog.IEngineCatalogService>(), new SettingsManager(), Session.Get<IUserState>());
        reopened.Activator.Activate();
        await Session.Until(() => reopened.ConfigureEngineViewModel.SelectedEngineCatalogItem?.Name == "Engine 4");

        var stdin = Console.In;
        try
        {
            // Standard input is replaced with a single "isready" line, and the test expects the
            // favorite engine's automatic start to follow and be refused for lack of ducats.
            Console.SetIn(new StringReader("isready\n"));
            Session.Get<UCIManager>().StartReading();
            await Session.Until(() => window.IsErrorVisible);
        }
        finally
        {
            Console.SetIn(stdin);
            // Automatic start is switched off and standard input restored, so later tests do not
            // try to start an engine.
            Session.Get<SettingsManager>().UpdateSettings(s => s.FavoriteEngine = s.FavoriteEngine with { AutoStart = false });
            await Session.Get<UCIManager>().Stop();
        }
        Assert.Equal("You don't have enough ducats to start this engine", window.ErrorMessage);
    }

    [AvaloniaFact]
    public async Task FeedbackReachesTheStandIn()
    {
        await SignIn();
        await menu.SendFeedback.Execute();
        var feedback = (FeedbackViewModel)Session.Page!;
        feedback.Message = "Please add more engines";
        await feedback.SubmitCommand.Execute();
        Assert.Equal("Feedback submitted successfully!", feedback.StatusMessage);
        // The submitted text is expected in feedback.json in the session data directory.
        Assert.Contains("Please add more engines", File.ReadAllText(Path.Combine(Session.DataDir, "feedback.json")));
        Assert.IsType<EngineViewModel>(Session.Page);
    }

    [AvaloniaFact]
    public async Task BillsListTheAccountsBills()
    {
        await SignIn();
        // The bill and its paid transaction are written to the data directory before the bills
        // page loads.
        StandIn.Bills.Save(Session.DataDir, new BillTransactions
        {
            Bill = new Bill { Username = "player", Cores = 4, BillingStatus = BillingStatus.FINISHED },
            Transactions = [new Transaction { Username = "player", DucatAmount = 1.5m, Status = TransactionStatus.PAID }]
        });
        await menu.GoBills.Execute();
        var bills = (BillsViewModel)Session.Page!;
        bills.Activator.Activate();
        await Session.Until(() => bills.Bills.Any());
        // 1.5 ducats is shown with two decimals, and the fields are separated by two spaces.
        Assert.Contains("4 cores  FINISHED  paid 1.50 ducats", Assert.Single(bills.Bills));
    }

    [AvaloniaFact]
    public async Task AMinimumVersionAboveTheRunningOneBlocksWithUpdateRequiredWindow()
    {
        var updateManager = Session.Get<UpdateManager>();
        // With the original file, the running version meets the minimum, so the result is null.
        Assert.Null(await updateManager.CheckMinimumVersion(App.AppVersion));
        string minVersion = Path.Combine(Session.DataDir, "minversion.json");
        // The file's contents are kept so the finally block can restore them for later tests.
        string saved = File.ReadAllText(minVersion);
        File.WriteAllText(minVersion, """{"minimumVersion": "1.8", "downloadUrl": ""}""");
        try
        {
            var required = await updateManager.CheckMinimumVersion(App.AppVersion);
            var window = new UpdateRequiredWindow(App.AppVersion.ToString(), required!.MinimumVersion, required.DownloadUrl);
            window.Show();
            Assert.Contains("Minimum required version: 1.8", window.FindControl<TextBlock>("MessageText")!.Text);
            // Even with an empty downloadUrl in the file, the link text ends with the download
            // path for 1.8.
            Assert.EndsWith("/update/download/1.8", window.FindControl<TextBlock>("DownloadLink")!.Text);
        }
        finally
        {
            File.WriteAllText(minVersion, saved);
        }
    }

    [AvaloniaFact]
    public async Task TheUpdateCheckFindsTheNewestVersionAndItsDownloadUnzips()
    {
        var updateManager = Session.Get<UpdateManager>();
        var newest = await updateManager.CheckForUpdates(App.AppVersion);
        Assert.Equal("1.7", newest!.VersionString);
        // The newest version found, 1.7, is not above the running version.
        Assert.False(newest.Version > App.AppVersion);

        var zip = new MemoryStream();
        await updateManager.DownloadUpdate(newest, zip);
        string dir = Path.Combine(Path.GetTempPath(), "update-" + Guid.NewGuid().ToString("N"));
        // The archive is extracted into a fresh temporary folder, which must contain at least one
        // file.
        ZipFile.ExtractToDirectory(zip, dir, true);
        Assert.NotEmpty(Directory.GetFiles(dir));
    }
}
