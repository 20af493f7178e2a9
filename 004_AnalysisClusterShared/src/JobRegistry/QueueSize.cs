/*
 * Holds a replaceable map from integer keys to QueueSizeItem entries, starting empty.
 */
using System.Collections.Generic;

namespace AnalysisCluster.Shared.JobRegistry
{
    public class QueueSize
    {
        public Dictionary<int, QueueSizeItem> Items { get; set; } = [];

        public QueueSize() { }
    }
}
