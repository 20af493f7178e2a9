/*
 * Settings object pairing an Id with a minimum version string, defaulting to "1.0".
 */
namespace AnalysisCluster.Shared.Version;

public class GuiVersionSettings {
    public string Id { get; set; } = string.Empty;

    public string MinimumVersion { get; set; } = "1.0";
}
