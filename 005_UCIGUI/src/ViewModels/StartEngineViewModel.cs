/*
 * Lets the user configure and launch an engine. Each activation fetches the catalog and replaces
 * the configuration sub-model, which is built with the user's premium flag. The start command is
 * enabled by that sub-model's IsValidConfig, re-wired through Switch whenever the sub-model is
 * replaced, and false while none exists. Starting opens the UCI connection, marks the run state
 * Creating and requests a daily-billed engine for the chosen offer and name. On refusal it
 * restores Waiting and posts an error notification.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using AnalysisCluster.Shared.Billing;
using AnalysisCluster.Shared.EngineCatalog;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using UCIGUI.Engine;
using UCIGUI.Notification;
using UCIGUI.State;

namespace UCIGUI.ViewModels;

/// <summary>
/// Engine page while no engine runs: pick an engine and an offer from the catalog and start it on the cloud. A
/// refused start goes back to Waiting and shows App's message for the refusal.
/// </summary>
public partial class StartEngineViewModel : ViewModelBase, IActivatableViewModel
{
    private readonly IEngineCatalogService engineCatalogService;
    private readonly UCIManager uciManager;
    private readonly IEngineState engineState;
    private readonly INotificationService notificationService;

    public ViewModelActivator Activator { get; } = new();
    [Reactive] public partial ConfigureEngineViewModel? ConfigureEngineViewModel { get; private set; }
    public ReactiveCommand<Unit, Unit> StartCommand { get; }

    public StartEngineViewModel(IEngineCatalogService engineCatalogService, IUserState userState, UCIManager uciManager,
        IEngineState engineState, INotificationService notificationService)
    {
        this.engineCatalogService = engineCatalogService;
        this.uciManager = uciManager;
        this.engineState = engineState;
        this.notificationService = notificationService;
        this.WhenActivated(disposables =>
        {
            // A failed fetch goes to ReactiveUI's default exception handler and leaves the earlier
            // configuration sub-model in place.
            Observable
                .FromAsync(() => engineCatalogService.GetEngineCatalog(false))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(catalog => ConfigureEngineViewModel = new ConfigureEngineViewModel(catalog, userState.User?.IsPremium() ?? false),
                    RxApp.DefaultExceptionHandler.OnNext)
                .DisposeWith(disposables);
        });
        var validConfig = this.WhenAnyValue(x => x.ConfigureEngineViewModel)
            .Select(vm => vm?.WhenAnyValue(v => v.IsValidConfig) ?? Observable.Return(false)).Switch();
        StartCommand = ReactiveCommand.CreateFromTask(Start, validConfig);
    }

    private async Task Start()
    {
        // These non-null assertions rely on the command being enabled only while the configuration
        // is valid.
        var offer = ConfigureEngineViewModel!.SelectedEngineCatalogItem!.EngineCatalogItem;
        var engineName = ConfigureEngineViewModel.SelectedEngineName!.DisplayName;
        await uciManager.CreateConnection();
        // Set after the connection exists and before the start request, so the page shows its
        // creating state during the wait. A successful response leaves the state unchanged here.
        engineState.EngineState = EngineRunState.Creating;
        var response = await uciManager.StartEngine(offer.OfferId, BillingInterval.Daily, engineName);
        if (!response.Success)
        {
            engineState.EngineState = EngineRunState.Waiting;
            notificationService.ShowNotification("Error", App.StartEngineErrorMessage(response.Status));
        }
    }
}
