/*
 * Analysis job that gets DEDICATED priority in its constructor and carries client connection
 * details, an optional id of a job it replaces, and flags for fast start, WebSocket use and cache
 * writing.
 */
namespace AnalysisCluster.Shared.Jobs.Dedicated;

public class DedicatedJob : AAnalysisJob
{
    public const string JobName = "DedicatedJob";

    public DedicatedJob()
    {
        JobPriority = JobPriority.DEDICATED;
    }

    public override string Name => JobName;
    public bool IsFastStart { get; set; }
    public Guid? ReplacesJobId { get; set; }
    public bool UseWebSocket { get; set; }
    public string ConnectionId { get; set; } = string.Empty;
    public string EngineName { get; set; } = "";
    public string ClientType { get; set; } = string.Empty;
    public string ClientVersion { get; set; } = string.Empty;
    public bool WriteToAnalysisCache { get; set; }
}
