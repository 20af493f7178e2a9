using System.Collections.Generic;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Team
{
    public interface ITeamRateService
    {
        /// <summary>
        /// Resolves the single most favorable active team for a user, used for billing.
        /// Prefers Active teams (highest rate) over Expired teams (still billable).
        /// Suspended teams are never returned. Returns null when the user has no qualifying team.
        /// </summary>
        Task<AnalysisCluster.Shared.Team.TeamMembership> GetActiveTeam(string username, System.DateTime utcNow);

        /// <summary>
        /// Resolves all active (non-expired, non-suspended) team memberships for a user,
        /// ordered by Registered descending (newest team first). Used by the app to offer a team switcher in the UI.
        /// </summary>
        Task<List<AnalysisCluster.Shared.Team.TeamMembership>> GetActiveTeams(string username, System.DateTime utcNow);
    }
}
