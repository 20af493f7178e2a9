/*
 * Describes one priced catalog item with its cores, hourly and per-minute prices, plan settings
 * and per-plan price overrides.
 */
using AnalysisCluster.Shared.Plan;
using System.Text.Json.Serialization;

namespace AnalysisCluster.Shared.EngineCatalog;

public class EngineCatalogItem
{
    public string Name { get; set; } = "";
    public int Cores { get; set; }
    public decimal PricePerHour { get; set; }
    public decimal PricePerMinute { get; set; }
    /// <summary>
    /// Ducat prices are computed on each read, never stored: the price times 10, divided by 0.84. A
    /// price of 0.02 per hour gives about 0.238 ducats.
    /// </summary>
    public decimal DucatsPerHour => PricePerHour * 10M / 0.84M;
    public decimal DucatsPerMinute => PricePerMinute * 10M / 0.84M;

    public bool FreePremium { get; set; }
    public Guid OfferId { get; set; } = Guid.Empty;
    public string ServerId { get; set; } = string.Empty;
    public bool HasGPU { get; set; }
    public bool UseFastStartMachine { get; set; }
    public bool PlanOnly { get; set; }
    public List<PlanPriceOverride> PlanPrices { get; set; } = [];
}
