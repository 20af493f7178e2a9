namespace FrameWork
{
    /// <summary>
    /// The quality of a client's connection as the server rates it.
    /// </summary>
    public class ConnectionQuality
    {
        public short m_nVal;

        public ConnectionQuality(short nVal)
        {
            m_nVal = nVal;
        }
    }
}
