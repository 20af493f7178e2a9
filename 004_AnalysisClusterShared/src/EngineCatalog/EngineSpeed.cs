/*
 * Immutable value pairing a machine type and an engine name with an NPS figure.
 */
namespace AnalysisCluster.Shared.EngineCatalog;

public record struct EngineSpeed(string MachineType, string EngineName, int NPS);
