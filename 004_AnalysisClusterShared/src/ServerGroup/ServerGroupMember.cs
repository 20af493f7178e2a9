/*
 * A server's membership in a group, with optional (nullable) limits on instance count and hourly
 * cost.
 */
using AnalysisCluster.Shared.Worker;

namespace AnalysisCluster.Shared.ServerGroup;

public class ServerGroupMember
{
    public ServerId ServerId { get; set; }
    public int? MaxInstances { get; set; }
    public decimal? MaxCostPerHour { get; set; }
}
