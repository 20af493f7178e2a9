/*
 * Backs an engine configuration screen: the constructor loads engines and speed figures from the
 * catalog, and each change of selected engine rebuilds the list of catalog items that can run it.
 * A rebuild filters items by GPU need, sorts them, sets each speed from the shared speed
 * dictionary and enables premium items only for premium users. IsValidConfig follows the
 * selections reactively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using AnalysisCluster.Shared.EngineCatalog;
using ReactiveUI;
using ReactiveUI.SourceGenerators;

namespace UCIGUI.ViewModels
{
    public partial class ConfigureEngineViewModel : ViewModelBase
    {
        private readonly EngineCatalog engineCatalog;
        private readonly bool isPremiumUser;
        private readonly ObservableAsPropertyHelper<bool> isValidConfig;
        [Reactive] public partial IEnumerable<EngineCatalogEngine> EngineNames { get; set; } = [];
        [Reactive] public partial EngineCatalogEngine? SelectedEngineName { get; set; }
        [Reactive] public partial IEnumerable<EngineItemViewModel> EngineCatalogItems { get; set; } = [];
        [Reactive] public partial EngineItemViewModel? SelectedEngineCatalogItem { get; set; }
        public bool IsValidConfig => isValidConfig.Value;

        [Reactive] public partial bool StartAutomatically { get; set; }

        /// <summary>
        /// Engine speeds dictionary, keyed on (engine name, machine name) with value speed in nodes per second (or something like that)
        /// </summary>
        [Reactive] public partial Dictionary<(string, string), int> EngineSpeeds { get; set; } = new();

        public ConfigureEngineViewModel(
            EngineCatalog catalog,
            bool isPremiumUser)
        {
            this.engineCatalog = catalog;
            this.isPremiumUser = isPremiumUser;

            this.EngineCatalogItems = Enumerable.Empty<EngineItemViewModel>();
            // ToDictionary throws if two entries share an engine name and machine type pair.
            this.EngineSpeeds =
                engineCatalog.MachineSpeeds.ToDictionary(
                    ms => (ms.EngineName, ms.MachineType),
                    ms => ms.NPS);
            this.EngineNames = engineCatalog.Engines.ToList();

            this.isValidConfig = this.WhenAnyValue(
                    x => x.SelectedEngineCatalogItem,
                    x => x.SelectedEngineName,
                    x => x.StartAutomatically,
                    CalcIsValidConfig)
                .ToProperty(this, x => x.IsValidConfig);
            // WhenAnyValue emits the current value on subscription, so the item list is built at
            // once, empty while no engine is chosen.
            this.WhenAnyValue(x => x.SelectedEngineName).Subscribe(UpdateSelectedEngineCatalogItems);


        }

        private void UpdateSelectedEngineCatalogItems(EngineCatalogEngine? engine)
        {
            if (engine == null)
            {
                // Clears the list so items from a previously chosen engine don't remain.
                this.EngineCatalogItems = Enumerable.Empty<EngineItemViewModel>();
                return;
            }

            // Keeps items whose GPU presence matches the engine's need, then sorts by FreePremium
            // descending, fewer cores, lower price; e.g. two items with equal FreePremium and 4
            // and 8 cores list the 4-core one first.
            this.EngineCatalogItems = engineCatalog.Items
                .Where(i => i.HasGPU == engine.NeedsGPU)
                .OrderByDescending(eci => eci.FreePremium)
                .ThenBy(eci => eci.Cores)
                .ThenBy(eci => eci.PricePerMinute)
                .Select(i => new EngineItemViewModel(i, this.engineCatalog.UserPlanIds))
                .ToList();

            foreach (var item in this.EngineCatalogItems)
            {
                // A missing entry sets 0 rather than leaving an earlier value.
                if (this.EngineSpeeds.TryGetValue((engine.EngineID, item.ServerId), out var speed))
                    item.Speed = speed;
                else
                    item.Speed = 0;

                // Non-premium items keep whatever IsEnabled the item view model gave them.
                if (item.IsPremium)
                    item.IsEnabled = isPremiumUser;
            }
        }

        private bool CalcIsValidConfig(EngineItemViewModel? engineCatalogItem,
            EngineCatalogEngine? engine,
            bool startAutomatically)
        {
            // Valid when an item is selected and the selected engine has a non-empty display name.
            return this.SelectedEngineCatalogItem != null &&
                   !string.IsNullOrEmpty(this.SelectedEngineName?.DisplayName);
        }
    }

    /// <summary>
    /// Design-time subclass with the dummy catalog and a non-premium user.
    /// </summary>
    public class ConfigureEngineDesignViewModel : ConfigureEngineViewModel
    {
        public ConfigureEngineDesignViewModel() : base(
            DummyEngineCatalogService.EngineCatalog,
            false)
        {

        }
    }
}
