namespace FrameWork
{
    /// <summary>
    /// Special participant ids of chat messages: the sender of automatic chat and no player.
    /// </summary>
    public enum Constants
    {
        NO_PLAYER = -1,
        CHAT_ID = -2
    }
}
