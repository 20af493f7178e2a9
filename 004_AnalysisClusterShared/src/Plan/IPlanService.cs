/*
 * Plan management: list all plans, create one and get it back, or delete one by its id.
 */
namespace AnalysisCluster.Shared.Plan
{
    using global::AnalysisCluster.Shared.Team;

    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IPlanService
    {
        Task<IEnumerable<Plan>> GetAllPlans();

        Task<Plan> CreatePlan(Plan plan);

        Task DeletePlan(Guid planId);
    }
}
