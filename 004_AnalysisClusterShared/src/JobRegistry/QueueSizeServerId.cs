/*
 * Maps each ServerId to its queue counts.
 */
using AnalysisCluster.Shared.Worker;

namespace AnalysisCluster.Shared.JobRegistry;

public class QueueSizeServerId
{
    public Dictionary<ServerId, QueueSizeItem> Items { get; set; } = [];
}
