/*
 * Wraps one engine catalog item for display, exposing its name, core count, a formatted price and
 * a formatted speed. Premium items show as free. Other items show the catalog per-minute rate,
 * replaced by the cheapest positive plan price among the user's plan ids when one matches. Setting
 * Speed refreshes SpeedDisplay through a subscription made in the constructor.
 */
using AnalysisCluster.Shared.EngineCatalog;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace UCIGUI.ViewModels;

public partial class EngineItemViewModel: ViewModelBase
{
    private readonly List<Guid> userPlanIds;

    [Reactive]
    public partial EngineCatalogItem EngineCatalogItem { get; set; }
    public string ServerId => EngineCatalogItem.ServerId;
    public string Name => EngineCatalogItem.Name;
    public int Cores => EngineCatalogItem.Cores;
    public string CostPerMinuteDisplay
    {
        get
        {
            if (IsPremium) return @"Free";
            var cost = EngineCatalogItem.DucatsPerMinute;
            // Example: a base rate of 2.50 with plan prices 1.20 and 0.00 for the user's plans
            // gives 1.20, because zero prices are skipped; the result is shown as "1.20 Dkt/min".
            if (userPlanIds.Count > 0)
            {
                var planIdSet = new HashSet<Guid>(userPlanIds);
                var applicableOverride = EngineCatalogItem.PlanPrices
                    .Where(p => planIdSet.Contains(p.PlanId) && p.DucatsPerMinute > 0)
                    .OrderBy(p => p.DucatsPerMinute)
                    .FirstOrDefault();
                if (applicableOverride is not null)
                    cost = applicableOverride.DucatsPerMinute;
            }
            return $"{cost:F2} Dkt/min";
        }
    }

    [Reactive]
    public partial int Speed { get; set; }
    [Reactive]
    public partial string SpeedDisplay { get; set; }
    public bool IsPremium => EngineCatalogItem.FreePremium;
    [Reactive]
    public partial bool IsEnabled { get; set; }
    public EngineItemViewModel(EngineCatalogItem engineCatalogItem, List<Guid>? userPlanIds = null)
    {
        SpeedDisplay = string.Empty;
        IsEnabled = true;
        EngineCatalogItem = engineCatalogItem;
        // A null plan list becomes empty, so the plan-price lookup is skipped and the base rate is
        // used.
        this.userPlanIds = userPlanIds ?? [];
        this.WhenAnyValue(x => x.Speed).Subscribe(speed =>
        {
            SpeedDisplay = FormatSpeed(speed);
        });
    }

    /// <summary>
    /// Both thresholds are strict: 1000 shows "1000 N/s", 1500 shows "1.5 kN/s" and 2500000 shows
    /// "2.5 MN/s".
    /// </summary>
    private string FormatSpeed(int speed)
    {
        if (speed > 1000000)
            return $"{Math.Round(speed / Math.Pow(10, 6), 1)} MN/s";

        if (speed > 1000)
            return $"{Math.Round(speed / Math.Pow(10, 3), 1)} kN/s";

        return $"{speed} N/s";
    }

}
