using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using AnalysisCluster.Shared.Billing;
using AnalysisCluster.Shared.DedicatedEngineHub;
using AnalysisCluster.Shared.EngineCatalog;
using AnalysisCluster.Shared.Version;
using ValviNix;
using ReactiveUI;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using UCIGUI.Account;
using UCIGUI.Billing;
using UCIGUI.Debugging;
using UCIGUI.Engine;
using UCIGUI.Exceptions;
using UCIGUI.Feedback;
using UCIGUI.Http;
using UCIGUI.Notification;
using UCIGUI.Routing;
using UCIGUI.Settings;
using UCIGUI.State;
using UCIGUI.Update;
using UCIGUI.ViewModels;
using UCIGUI.Views;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace UCIGUI; 

public class App : Application
{
    public static IServiceProvider ServiceProvider { get; private set; }

    static App()
    {
        ServiceProvider = new ServiceCollection()
            .AddHttpClient(Options.DefaultName).AddHttpMessageHandler<AccountHttpMessageHandler>().Services
            .AddScoped<AccountHttpMessageHandler>()
            .AddSingleton<MainWindowViewModel>()
            .AddSingleton<INotificationService>(sp => sp.GetRequiredService<MainWindowViewModel>())
            .AddSingleton<GlobalExceptionHandler>()
            .AddSingleton<IObserver<Exception>, GlobalExceptionHandler>()
            .AddSingleton<IEngineState, AppState>(s => s.GetRequiredService<AppState>())
            .AddSingleton<IUserState, AccountManager>(s => s.GetRequiredService<AccountManager>())
            .AddSingleton<AppState>()
            .AddSingleton<IFeedbackService, RemoteFeedbackService>()
            .AddSingleton<IUserBillService, RemoteBillService>()
            .AddSingleton<WindowStateManager>()
            .AddSingleton<SettingsManager>()
            .AddSingleton<UpdateManager>()
            .AddSingleton<IClientVersionService, RemoteClientVersionService>()
            .AddTransient<MenuViewModel>()
            .AddTransient<EngineViewModel>()
            .AddTransient<StartEngineViewModel>()
            .AddTransient<DebugOutputViewModel>()
            .AddSingleton<DebugListener>()
            .AddTransient<LoadingEngineViewModel>()
            .AddTransient<RunningEngineViewModel>()
            .AddSingleton<AccountManager>()
            .AddTransient<DefaultEngineViewModel>()
            .AddTransient<BillsViewModel>()
            .AddTransient<FeedbackViewModel>()
            .AddSingleton<AboutViewModel>()
            .AddTransient<LoginViewModel>()
            .AddSingleton<IEngineCatalogService, RemoteEngineCatalogService>()
            .AddSingleton<UCIManager>()
            .AddSingleton<IAuthClient, ValviNixClientInst>()
            .AddSingleton<Router<ViewModelBase>>(s => new Router<ViewModelBase>(type => (ViewModelBase)s.GetRequiredService(type)))
            .BuildServiceProvider();

        var listener = GetRequiredService<DebugListener>();
        Trace.Listeners.Add(listener);
    }

    public static T GetRequiredService<T>() where T : notnull
    {
        return ServiceProvider.GetRequiredService<T>();
    }
    
    /// <summary>
    ///     Exe is debug
    /// </summary>
    public static bool IsDebug => 
#if DEBUG
        true;
#else
        false;
#endif

    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);

        RxApp.DefaultExceptionHandler = GetRequiredService<GlobalExceptionHandler>();

        var uciManager = GetRequiredService<UCIManager>();
        var router = GetRequiredService<Router<ViewModelBase>>();
        var engineState = GetRequiredService<IEngineState>();
        var notificationService = GetRequiredService<INotificationService>();

        uciManager.EngineReady += () =>
        {
            engineState.EngineState = EngineRunState.Running;
            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                Avalonia.Threading.Dispatcher.UIThread.Post(() => { desktop.MainWindow!.WindowState = WindowState.Minimized; });
            }
        };

        uciManager.ReceivedQuit += () =>
        {
            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() => desktop.TryShutdown(0));
            }
        };

        uciManager.ReceivedUCI += () => { };

        uciManager.ReceivedIsReady += async () =>
        {
            var accountManager = GetRequiredService<AccountManager>();
            var loggedIn = await accountManager.TryLoginWithStoredCredentials();
            if (!loggedIn) return;
            
            var settingsManager = GetRequiredService<SettingsManager>();
            var userSettings = settingsManager.Settings;
            var favEngine = userSettings.FavoriteEngine;

            if (favEngine.AutoStart &&
                favEngine.OfferId != Guid.Empty &&
                !string.IsNullOrEmpty(favEngine.EngineName))
            {
                await uciManager.CreateConnection();
                engineState.EngineState = EngineRunState.Creating;
                StartEngineResponse response = await uciManager.StartEngine(favEngine.OfferId, favEngine.Interval, favEngine.EngineName);
                if (!response.Success)
                {
                    engineState.EngineState = EngineRunState.Waiting;
                    notificationService.ShowNotification("Error", StartEngineErrorMessage(response.Status));
                }
            }
        };

        uciManager.BillChanged += (bill) =>
        {
            var engineState = GetRequiredService<IEngineState>();
            engineState.UpdateBill(bill);
        };

    }

    public override async void OnFrameworkInitializationCompleted()
    {
        var uciManager = GetRequiredService<UCIManager>();
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            var mainWindowViewModel = GetRequiredService<MainWindowViewModel>();
            var windowStateManager = GetRequiredService<WindowStateManager>();

            desktop.MainWindow = new MainWindow
            {
                DataContext = mainWindowViewModel
            };
            windowStateManager.AttachToWindow(desktop.MainWindow);

            // Version check BEFORE any connection/login
            var minVersionResponse = await GetRequiredService<UpdateManager>().CheckMinimumVersion(AppVersion);
            if (minVersionResponse != null)
            {
                // Block app usage — show update required
                var updateWindow = new UpdateRequiredWindow(AppVersion.ToString(), minVersionResponse.MinimumVersion, minVersionResponse.DownloadUrl);
                await updateWindow.ShowDialog(desktop.MainWindow);
                return;
            }

            var loggedIn = await GetRequiredService<AccountManager>().TryLoginWithStoredCredentials();
            
            var router = GetRequiredService<Router<ViewModelBase>>();
            if (loggedIn)
            {
                router.GoTo<EngineViewModel>();
            }
            else
            {
                router.GoTo<LoginViewModel>();
            }

            desktop.ShutdownRequested += async (_, shutdownEvent) =>
            {

                // Cancel shutdown since we want to check for updates first
                shutdownEvent.Cancel = true;

                uciManager.SendBye();
                await uciManager.Stop();
                
                var updateMngr = GetRequiredService<UpdateManager>();
                var updateInfo = await updateMngr.CheckForUpdates(AppVersion);

                if (updateInfo is not null && updateInfo.Version > AppVersion)
                {
                    var loadingWin = new LoadingWindow
                    {
                        Topmost = true
                    };

                    loadingWin.Focus();
                    loadingWin.Show();
                    
                    // Download version
                    var updateDir = Path.Combine(Path.GetTempPath(), $"remoteengineupdate{updateInfo.VersionString.Replace(".", "_")}");

                    var updateStream = new MemoryStream();

                    if (!Directory.Exists(updateDir))
                    {
                        await updateMngr.DownloadUpdate(updateInfo, updateStream);
                        ZipFile.ExtractToDirectory(updateStream, updateDir, true);
                        var extractedFiles = Directory.GetFiles(updateDir);
                        // Start update process
                        var baseDir = AppDomain.CurrentDomain.BaseDirectory;
                        var exeName = AppDomain.CurrentDomain.FriendlyName;
                        var updateBat = updateMngr.GetUpdateBat(updateDir, baseDir, exeName);

                        var batPath = Path.GetTempFileName() + ".bat";
                        File.WriteAllText(batPath, updateBat);

                        var process = new ProcessStartInfo
                        {
                            FileName = "cmd.exe",
                            Arguments = $"/c \"{batPath}\"",
                            WorkingDirectory = baseDir,
                            UseShellExecute = false,
                            CreateNoWindow = true
                        };
                        Process.Start(process);
                    }

                    shutdownEvent.Cancel = false;
                    loadingWin.Close();
                }
                desktop.Shutdown();
            };
        }
        
        base.OnFrameworkInitializationCompleted();
        uciManager.StartReading();
    }

    /// <summary>
    ///     The message shown for a refused engine start (isready's autostart and the engine page)
    /// </summary>
    public static string StartEngineErrorMessage(StartEngineResponse.ResponseStatus status)
    {
        return status == StartEngineResponse.ResponseStatus.NotEnoughBalance 
            ? "You don't have enough ducats to start this engine" 
            : status == StartEngineResponse.ResponseStatus.NotPremiumAccount 
                ? "You need a premium account to use this engine" 
                : status == StartEngineResponse.ResponseStatus.AlreadyHasPremiumEngine
                    ? "You already have a premium engine running"
                    : "Could not start engine";
    }

    public static SemanticVersion AppVersion { get; } = new("1.7");
}
