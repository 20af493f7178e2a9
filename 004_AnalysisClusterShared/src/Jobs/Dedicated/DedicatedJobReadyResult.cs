/*
 * Tells the client where to reach the dedicated engine: its address, port, name and author, plus
 * fast-start and WebSocket flags and an optional WebSocket URL.
 */
using System.Net;
using System.Text.Json.Serialization;

namespace AnalysisCluster.Shared.Jobs.Dedicated
{
  public class DedicatedJobReadyResult : JobResult
  {
    public const string Name = nameof(DedicatedJobReadyResult);
    public override string ResultName => Name;
    public string ConnectionId { get; set; } = string.Empty;
    /// <summary>
    /// The address is serialized through EngineIpString as text; setting that property parses it
    /// back and throws on text that is not an IP address.
    /// </summary>
    [JsonIgnore]
    public IPAddress EngineIp { get; set; } = IPAddress.Loopback;
    public string EngineIpString { get => EngineIp.ToString(); set => EngineIp = IPAddress.Parse(value); }
    public int EnginePort { get; set; }
    public string EngineName { get; set; } = string.Empty;
    public string Author { get; set; } = string.Empty;
    public bool IsFastStart { get; set; }
    public string? WebSocketUrl { get; set; }
    public bool IsWebSocket { get; set; }
  }
}
