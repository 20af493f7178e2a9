using AnalysisCluster.Shared.Database.Team.DBO;

namespace AnalysisCluster.Shared.Team
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Admin operations on teams and their members.
    /// </summary>
    public interface ITeamAdminService
    {
        Task<AnalysisCluster.Shared.Database.Team.DBO.Team> CreateTeam(AnalysisCluster.Shared.Database.Team.DBO.Team team);

        Task<AnalysisCluster.Shared.Database.Team.DBO.Team> GetTeam(Guid teamId);

        Task<IEnumerable<AnalysisCluster.Shared.Database.Team.DBO.Team>> GetAllTeams();

        Task UpdateTeam(AnalysisCluster.Shared.Database.Team.DBO.Team team);

        /// <summary>
        /// Members are identified by username.
        /// </summary>
        Task AddMember(Guid teamId, string username);

        Task RemoveMember(Guid teamId, string username);
    }
}
