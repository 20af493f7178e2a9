using System.Collections.Generic;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.EngineCatalog
{
    /// <summary>
    /// Stores measured engine speeds per machine type.
    /// </summary>
    public interface IMachineSpeedService
    {
        Task SaveSpeed(string machineType, string engineName, int speed);

        /// <summary>
        /// Returns the raw measurements; GetMedianSpeeds condenses them.
        /// </summary>
        Task<IEnumerable<EngineSpeed>> GetSpeeds();

        /// <summary>
        /// Returns median speed per (machineType, engineName) pair.
        /// Only pairs with at least one measurement are included.
        /// </summary>
        Task<IReadOnlyDictionary<(string MachineType, string EngineName), int>> GetMedianSpeeds();
    }
}
