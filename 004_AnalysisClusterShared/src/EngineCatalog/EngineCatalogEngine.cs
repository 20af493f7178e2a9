/*
 * Describes one engine by ID and display name, and whether it needs a GPU.
 */
namespace AnalysisCluster.Shared.EngineCatalog;

public class EngineCatalogEngine
{
    public string EngineID { get; set; } = string.Empty;
    public string DisplayName { get; set; } = string.Empty;
    public bool NeedsGPU { get; set; }
}
