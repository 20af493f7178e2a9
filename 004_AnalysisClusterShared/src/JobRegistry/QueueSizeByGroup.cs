/*
 * Maps each group name to its queue counts.
 */
namespace AnalysisCluster.Shared.JobRegistry;

public class QueueSizeByGroup
{
    public Dictionary<string, QueueSizeItem> Items { get; set; } = [];
}
