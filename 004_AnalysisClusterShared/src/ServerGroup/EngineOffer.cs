/*
 * Describes a priced engine offer backed by a list of server group members, with per-minute
 * pricing, visibility flags and per-plan price overrides. Id and CreatedAt get fresh values at
 * construction.
 */
using AnalysisCluster.Shared.Plan;

namespace AnalysisCluster.Shared.ServerGroup;

public class EngineOffer
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Name { get; set; } = string.Empty;
    public string DisplayName { get; set; } = string.Empty;
    public string? Description { get; set; }
    public int DisplayCores { get; set; }
    public bool HasGPU { get; set; }
    public decimal PricePerMinute { get; set; }
    /// <summary>
    /// Derived on each read. For example, a PricePerMinute of 0.84 gives 0.84 × 10 / 0.84 = 10.
    /// </summary>
    public decimal DucatsPerMinute => PricePerMinute * 10m / 0.84m;
    public List<ServerGroupMember> Members { get; set; } = new();
    public bool Enabled { get; set; } = true;
    public bool FreePremium { get; set; } = false;
    public bool AdminOnly { get; set; } = false;
    public bool PlanOnly { get; set; } = false;
    public List<PlanPriceOverride> PlanPrices { get; set; } = new();
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
    public DateTime? UpdatedAt { get; set; }
}
