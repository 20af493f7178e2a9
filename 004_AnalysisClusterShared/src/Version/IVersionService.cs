
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Version
{
    /// <summary>
    /// Provides access to slave releases. Serves as a version management system.
    /// Versions may be ARC or Public. Although a percentage may be specified for ARC versions,
    /// the actual version to download must be specififed by the client.
    /// The Seed only serves Public Versions. However it may still be used to determine
    /// the percentage to use for distribution between ARC and Public version.
    /// Versions cannot be added. Releases are for clusters with a percentage of 100.
    /// The percentage can be adjusted to get the desired percentage of ARC users.
    /// Clusters with percentage 0 are the Public slaves.
    /// To completly change the ARC slaves the old version needs to become obsolete.
    /// Then the new version can be ARC with percantage 100.
    /// The percentage should be adjusted until the whole user base runs the new version.
    /// Versions can then be removed.
    /// </summary>
    public interface IVersionService
    {
        /// <summary>
        /// Returns stored release versions.
        /// </summary>
        Task<IEnumerable<VersionDbInfo>> GetAll();

        Task Insert(VersionDbInfo versionInfo);

        /// <summary>
        /// Uploads a build as the release candidate.
        /// </summary>
        Task CreateReleaseCandidate(Stream fileStream);

        /// <summary>
        /// Turns the current candidate into a release with the given changelog.
        /// </summary>
        Task PromoteReleaseCandidate(string version, string changelog);

        /// <summary>
        /// Synchronous; the caller owns and must dispose the stream.
        /// </summary>
        Stream OpenStream(string version);

        ReleaseCandidateInfo GetReleaseCandidateInfo();

        Task ReleasePublic(string id);

        Task DeleteVersion(string id);

        Task<GuiVersionSettings> GetGuiVersionSettings();

        /// <summary>
        /// Clients older than this GUI version are rejected.
        /// </summary>
        Task SetMinimumGuiVersion(string versionString);
    }
}
