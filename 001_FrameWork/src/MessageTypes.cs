namespace FrameWork
{
    /// <summary>
    /// Message types under the names the rank info request uses.
    /// </summary>
    public static class MessageTypes
    {
        public const SocketsMessageType TM_USER_RANK_INFO = SocketsMessageType.RANKINFO;
    }
}
