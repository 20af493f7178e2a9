/*
 * Admin management of teams. It creates a team, fetches one by id or all of them, updates a team,
 * and adds or removes a member by username.
 */
namespace AnalysisCluster.Shared.Team
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface ITeamAdminService
    {
        Task<AnalysisCluster.Shared.Team.Team> CreateTeam(AnalysisCluster.Shared.Team.Team team);

        Task<AnalysisCluster.Shared.Team.Team> GetTeam(Guid teamId);

        Task<IEnumerable<AnalysisCluster.Shared.Team.Team>> GetAllTeams();

        Task UpdateTeam(AnalysisCluster.Shared.Team.Team team);

        Task AddMember(Guid teamId, string username);

        Task RemoveMember(Guid teamId, string username);
    }
}
