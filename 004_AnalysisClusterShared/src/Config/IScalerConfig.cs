/*
 * Read-only scaler settings: the slave cap, the slave version and a stopped flag.
 */
namespace AnalysisCluster.Shared.Config
{
    public interface IScalerConfig
    {
        int MaxSlaves { get; }

        string SlaveVersion { get; }

        bool Stopped { get; }
    }
}
