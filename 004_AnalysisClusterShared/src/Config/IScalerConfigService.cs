/*
 * Loads and saves the scaler configuration as a ScalerConfig database object.
 */
using AnalysisCluster.Shared.Database.Scaler.DBO;

using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Config
{
    public interface IScalerConfigService
    {
        Task<ScalerConfig> Load();

        Task Save(ScalerConfig scalerConfig);
    }
}
