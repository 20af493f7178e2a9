/*
 * Carries a catalog's items, machine speeds, engines and plan IDs. Each collection starts empty
 * rather than null, and UserPlanId is optional.
 */
using System.Collections;

namespace AnalysisCluster.Shared.EngineCatalog;

public class EngineCatalog
{
    public IEnumerable<EngineCatalogItem> Items { get; set; } = [];
    public IEnumerable<EngineSpeed> MachineSpeeds { get; set; } = [];
    public IEnumerable<EngineCatalogEngine> Engines { get; set; } = [];
    public List<Guid> UserPlanIds { get; set; } = [];
    public Guid? UserPlanId { get; set; }
}
