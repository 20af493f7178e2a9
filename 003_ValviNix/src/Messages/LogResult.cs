namespace ValviNix.Messages
{
    /// <summary>
    /// The reply to a server log entry.
    /// </summary>
    public class LogResult : TGenericResult<LogResultType>
    {
    }
}
