/*
 * Immutable record pairing a chosen server with its region and current price.
 */
using AnalysisCluster.Shared.Worker;

namespace AnalysisCluster.Shared.ServerGroup;

public record InstancePick(
    ServerId ServerId,
    string Region,
    decimal CurrentPrice
);
