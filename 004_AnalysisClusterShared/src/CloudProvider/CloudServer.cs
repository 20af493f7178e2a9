namespace AnalysisCluster.Shared.CloudProvider
{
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
