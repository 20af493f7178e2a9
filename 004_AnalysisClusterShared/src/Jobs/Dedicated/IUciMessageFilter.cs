namespace AnalysisCluster.Shared.Jobs.Dedicated
{
    /// <summary>
    /// Provides UCI command and response filtering for dedicated mode connections.
    /// Implementations handle filtering in both directions (GUI→Engine and Engine→GUI).
    /// </summary>
    public interface IUciMessageFilter
    {
        /// <summary>
        /// Filters an incoming UCI command from the GUI before sending to the engine.
        /// </summary>
        /// <param name="command">The UCI command string (without line terminators)</param>
        /// <returns>The filtered command, or null/empty string to block it</returns>
        string FilterIncomingCommand(string command);

        /// <summary>
        /// Filters an outgoing UCI response from the engine before sending to the GUI.
        /// </summary>
        /// <param name="response">The UCI response string (without line terminators)</param>
        /// <returns>The filtered response, or null/empty string to block it</returns>
        string FilterOutgoingResponse(string response);
    }
}
