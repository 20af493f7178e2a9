
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.ServerGroup
{
    /// <summary>
    /// Decides which slave instances get created/kept when a <see cref="ServerGroupMember"/>
    /// demands <see cref="ServerGroupMember.Count"/> > 1 — and which (if any) is "preferred"
    /// for the public <see cref="ServerGroupMember.Host"/> dispatch endpoint.
    ///
    /// Implementations are a layered fallback so the cold-cache primary path stays
    /// deterministic and the system keeps working when cloud-provider data is unavailable.
    /// </summary>
    public interface IInstanceRanker
    {
        /// <summary>
        /// Ranks instances of the given members' groups from cheapest/most-stable (rank 0) to most expensive.
        /// Empty result is permitted when fallback is not desired; in that case callers must
        /// fall back to the member's <c>Count</c> deterministic guids.
        /// </summary>
        /// <param name="members">The pool members under evaluation.</param>
        /// <returns>Ranked instances, or empty if ranking is unavailable.</returns>
        Task<IReadOnlyList<InstancePick>> Rank(IEnumerable<ServerGroupMember> members);
    }
}
