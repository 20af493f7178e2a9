/*
 * Returns the cloud provider client for a given provider name.
 */
namespace AnalysisCluster.Shared.CloudProvider
{
    public interface ICloudProviderFactory
    {
        ICloudProviderClient CreateClient(string providerName);
    }
}
