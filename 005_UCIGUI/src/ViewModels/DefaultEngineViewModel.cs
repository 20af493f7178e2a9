/*
 * Lets the user choose a favorite engine and stores that choice in settings. Each time the view is
 * activated, the engine catalog is fetched asynchronously and assigned on the main thread. Every
 * new catalog replaces ConfigureEngineViewModel with a fresh instance and pre-selects the saved
 * favorite's engine name, auto-start flag and catalog item. SaveCommand is enabled only while the
 * current configuration reports IsValidConfig, and Save writes the selection back through the
 * settings manager.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using AnalysisCluster.Shared.EngineCatalog;
using ReactiveUI;
using ReactiveUI.SourceGenerators;

namespace UCIGUI.ViewModels;

public partial class DefaultEngineViewModel : ViewModelBase, IActivatableViewModel
{
    private readonly IEngineCatalogService engineCatalogService;
    private readonly Settings.SettingsManager settingsManager;

    public ViewModelActivator Activator { get; private set; }
    [Reactive]
    public partial ConfigureEngineViewModel ConfigureEngineViewModel { get; set; }
    [Reactive]
    public partial EngineCatalog EngineCatalog { get; set; }
    public ReactiveCommand<Unit, Unit> SaveCommand { get; set; }

    public DefaultEngineViewModel(IEngineCatalogService engineCatalogServ, Settings.SettingsManager settingsMngr, State.IUserState userState)
    {
        // Starting with an empty catalog makes the EngineCatalog subscription below fire at once,
        // so ConfigureEngineViewModel is set before the real catalog arrives.
        EngineCatalog = new EngineCatalog();
        engineCatalogService = engineCatalogServ;
        settingsManager = settingsMngr;
        Activator = new ViewModelActivator();
        this.WhenActivated(disposables =>
        {
            // The fetch is tied to the activation's disposables, so deactivating before it
            // completes drops its result; errors are passed to the ReactiveUI default exception
            // handler.
            Observable
                .FromAsync(() => engineCatalogService.GetEngineCatalog(false, null))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(data => EngineCatalog = data, RxApp.DefaultExceptionHandler.OnNext)
                .DisposeWith(disposables);
        });
        // Switch resubscribes to IsValidConfig whenever ConfigureEngineViewModel is replaced, so
        // the command tracks only the current child; a null child yields false and disables
        // saving.
        var validCreateConfig = this.WhenAnyValue(x => x.ConfigureEngineViewModel)
            .Select(vm => vm?.WhenAnyValue(v => v.IsValidConfig) ?? Observable.Return(false)).Switch();
        SaveCommand = ReactiveCommand.Create(Save, validCreateConfig);
        this.WhenAnyValue(x => x.EngineCatalog).Subscribe(catalog =>
        {
            ConfigureEngineViewModel = new ConfigureEngineViewModel(catalog, userState.User.IsPremium());
            var favEngine = settingsManager.Settings.FavoriteEngine;
            // The favorite is matched by display name and by offer id; a favorite with no match
            // leaves that selection null.
            Avalonia.Threading.Dispatcher.UIThread.Invoke(() =>
            {
                ConfigureEngineViewModel.SelectedEngineName =
                    ConfigureEngineViewModel.EngineNames.FirstOrDefault(e => e.DisplayName == favEngine.EngineName);
                ConfigureEngineViewModel.StartAutomatically = favEngine.AutoStart;
                ConfigureEngineViewModel.SelectedEngineCatalogItem =
                    ConfigureEngineViewModel.EngineCatalogItems.FirstOrDefault(item => item.EngineCatalogItem.OfferId == favEngine.OfferId);
            });
        });
    }
    public void Save()
    {
        var _ = settingsManager.Settings;
        // An unselected catalog item is stored as Guid.Empty, and the billing interval written
        // here is always Daily.
        var selectedOfferId = ConfigureEngineViewModel.SelectedEngineCatalogItem?.EngineCatalogItem.OfferId ?? Guid.Empty;
        var selectedEngineName = ConfigureEngineViewModel.SelectedEngineName;
        var autoStart = ConfigureEngineViewModel.StartAutomatically;
        var newFavorite = new Settings.FavoriteEngine(AnalysisCluster.Shared.Billing.BillingInterval.Daily, selectedOfferId, selectedEngineName?.DisplayName,  autoStart);
        settingsManager.UpdateSettings(setts =>
        {
            setts.FavoriteEngine = newFavorite;
        });
    }
}
