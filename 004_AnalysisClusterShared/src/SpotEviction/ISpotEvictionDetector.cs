using CloudServer = AnalysisCluster.Shared.CloudProvider.CloudServer;

using System.Threading;

using System.Threading.Tasks;

namespace AnalysisCluster.Shared.SpotEviction
{
    /// <summary>
    /// Detects whether a slave process is about to be stopped by its cloud provider.
    /// Each cloud provider implementation polls its own metadata endpoint to determine whether
    /// the slave has received a stop/evict notice.
    /// </summary>
    public interface ISpotEvictionDetector
    {
        /// <summary>
        /// Identifies the cloud provider type this detector handles.
        /// The factory matches this string against <see cref="AnalysisCluster.Shared.CloudProvider.CloudServer.Provider"/>
        /// from the server instance to pick the correct detector.
        /// </summary>
        string CloudProvider { get; }

        /// <summary>
        /// Performs one detection round.
        /// Before the cloud provider sets a server as stopped, there will be a "notice" which it has been stopped.
        /// When we detect this then we need to ensure that the next slave, which is the primary one,
        /// knows that we are shutting down. It will then start dealing with the active job and try to transfer it
        /// to the others. That way we can get rid of the "chosen slave"-problem
        /// </summary>
        /// <param name="cancellationToken">Allows the scaler to abort the poll loop.</param>
        /// <returns>
        /// <see cref="SpotEvictionNotice"/> with IsBeingStopped=true when the node should stop,
        /// or null if no eviction notice was detected. With a notice we can then indicate the node it
        /// should go into Connection mode and await its stop.
        /// </returns>
        Task<SpotEvictionNotice> CheckForEviction(CancellationToken cancellationToken);
    }
}
