using System;
using System.Collections.Generic;
using AnalysisCluster.Shared.Team;

namespace AnalysisCluster.Shared.Plan
{
    public class Plan
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; } = string.Empty;
        public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
    }

    public class PlanPriceOverride
    {
        public Guid PlanId { get; set; }
        public decimal PricePerMinute { get; set; }
        /// <summary>Ducats per minute derived from EUR/min using 10 Ducats per €0.84:
        /// priceEur × 10 ÷ 0.84.</summary>
        public decimal DucatsPerMinute => PricePerMinute * 10m / 0.84m;
    }

    /// <summary>
    /// Resolves the effective ducats-per-unit rate for a team member from the
    /// DB-stored plan price override. Returns null when there is no non-zero
    /// override, so the caller can fall back to its defaults.
    /// </summary>
    public static class PlanPriceResolver
    {
        public record ResolvedTeamRate(
            decimal DucatsPerUnit,
            decimal FirstCharge,
            Guid TeamId,
            Guid PlanId
        );

        /// <summary>Build a resolved rate from a team membership + DB price snapshot.
        /// Returns null if the plan has no non-zero override.</summary>
        public static ResolvedTeamRate Resolve(TeamMembership membership, List<PlanPriceOverride> planPrices)
        {
            if (membership == null) return null;
            // Only the first override for a plan is used if the list holds duplicates.
            PlanPriceOverride overrideRow = planPrices?.Find(p => p.PlanId == membership.PlanId);
            // A zero or negative price yields no rate, so the caller's default pricing applies
            // instead.
            if (overrideRow == null || overrideRow.DucatsPerMinute <= 0m) return null;  // fall through to defaults
            // Round to 2 decimals so the returned rate carries no representation noise.
            decimal rounded = Math.Round(overrideRow.DucatsPerMinute, 2);
            // First charge is ten units of the rounded rate, e.g. 1.19 gives 11.90.
            return new ResolvedTeamRate(rounded, rounded * 10m, membership.TeamId, membership.PlanId);
        }

        /// <summary>Generic helper for callers that have a list of memberships plus a
        /// pre-fetched list of plan prices: pick the best (cheapest) plan among
        /// the memberships, with DB override applied where one exists.</summary>
        public static ResolvedTeamRate ResolveBest(List<TeamMembership> memberships, List<PlanPriceOverride> planPrices)
        {
            // Null or empty inputs give null rather than throwing.
            if (memberships == null || memberships.Count == 0 || planPrices == null || planPrices.Count == 0)
                return null;
            ResolvedTeamRate best = null;
            foreach (TeamMembership m in memberships)
            {
                ResolvedTeamRate resolved = Resolve(m, planPrices);
                if (resolved == null) continue;
                // Ties keep the earlier membership, since only a strictly lower rate replaces the
                // best.
                if (best == null || resolved.DucatsPerUnit < best.DucatsPerUnit)
                    best = resolved;
            }
            return best;
        }
    }
}
