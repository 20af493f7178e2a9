/*
 * Base result carrying a job id; ResultName is excluded from JSON.
 */
using System.Text.Json.Serialization;

namespace AnalysisCluster.Shared.Jobs;

public class JobResult
{
    public Guid JobId { get; set; }
    [JsonIgnore]
    public virtual string ResultName { get; } = string.Empty;
}
