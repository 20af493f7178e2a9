
using System.IO;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Version
{
    /// <summary>
    /// This class provides immutable versions for slaves from the version db.
    /// To make sure the stream stays valid it locks the db file
    /// as long as a client is accessing it.
    /// </summary>
    public interface IClientVersionService
    {
        /// <summary>
        /// Lists the versions that can be downloaded.
        /// </summary>
        Task<VersionList> GetVersionList();

        Task<Stream> DownloadVersion(string version);
        /// <summary>
        /// Returns the minimum client version that is still accepted.
        /// </summary>
        Task<MinVersionResponse> GetMinimumVersionAsync();
    }
}
