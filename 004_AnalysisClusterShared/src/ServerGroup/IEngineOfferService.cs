using AnalysisCluster.Shared.Worker;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.ServerGroup
{
    /// <summary>
    /// CRUD for engine offers, looked up by name or id. It also adds a ServerGroupMember to an
    /// offer, or removes one by its server id given as a string.
    /// </summary>
    public interface IEngineOfferService
    {
        Task<IEnumerable<EngineOffer>> GetAll();

        Task<EngineOffer> GetByName(string name);

        Task<EngineOffer> GetById(Guid id);

        Task<EngineOffer> Create(EngineOffer offer);

        Task Update(EngineOffer offer);

        Task Delete(Guid id);

        Task AddMember(Guid offerId, ServerGroupMember member);

        Task RemoveMember(Guid offerId, string serverIdString);
    }
}
