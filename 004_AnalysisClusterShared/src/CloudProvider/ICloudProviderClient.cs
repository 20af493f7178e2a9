/*
 * Contract each cloud provider client fulfils. It initializes, lists servers as CloudServer
 * objects, and creates and deletes servers through request and response objects. It also lists
 * server types and exposes minimum and maximum running minutes.
 */
using AnalysisCluster.Shared.CloudProvider.Objects;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.CloudProvider
{
    public interface ICloudProviderClient
    {
        Task Initialize();

        Task<IReadOnlyList<CloudServer>> GetAllServers();

        Task<CreateServerResponse> CreateServer(CreateServerRequest createServerRequest);

        Task<DeleteServerResponse> DeleteServer(DeleteServerRequest deleteServerRequest);

        Task<IEnumerable<CloudServerType>> GetServerTypes();

        int MinMinutesRunning { get; }

        int MaxMinutesRunning { get; }
    }
}
