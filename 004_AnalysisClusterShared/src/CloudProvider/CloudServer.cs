namespace AnalysisCluster.Shared.CloudProvider
{
    using System;
    using AnalysisCluster.Shared.Worker;

    /// <summary>
    /// A server as listed by a cloud provider client.
    /// </summary>
    public class CloudServer
    {
        /// <summary>
        /// Matched against ISpotEvictionDetector.CloudProvider to pick the detector.
        /// </summary>
        public string Provider { get; set; } = string.Empty;

        public ServerId ServerId { get; set; }

        public string Name { get; set; } = string.Empty;

        public string ServerType { get; set; } = string.Empty;

        public string IpAddress { get; set; } = string.Empty;

        public CloudServerRunStatus Status { get; set; }

        public CpuArchitecture Architecture { get; set; } = CpuArchitecture.X64;

        public DateTime Created { get; set; }
    }

    /// <summary>
    /// Run state as reported by the cloud provider.
    /// </summary>
    public enum CloudServerRunStatus
    {
        UNKNOWN,
        INITIALIZING,
        RUNNING,
        STARTING,
        STOPPED,
        STOPPING
    }

    /// <summary>
    /// Explicit values keep the stored numbers the same if members are reordered.
    /// </summary>
    public enum CpuArchitecture
    {
        X64 = 1,
        ARM64 = 2
    }
}
