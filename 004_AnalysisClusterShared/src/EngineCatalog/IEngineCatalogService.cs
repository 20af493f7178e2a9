/*
 * Builds the engine catalog based on admin rights and, optionally, the user's plan ids.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.EngineCatalog
{
    public interface IEngineCatalogService
    {
        Task<EngineCatalog> GetEngineCatalog(bool isAdmin, List<System.Guid> userPlanIds = null);
    }
}
