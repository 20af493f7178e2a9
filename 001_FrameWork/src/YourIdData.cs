namespace FrameWork
{
    /// <summary>
    /// Payload of YOURID: six int32, the client id, the minutes from UTC of the server, one
    /// reserved, the new crypt key and two reserved.
    /// </summary>
    public class YourIdData
    {
        public int m_nId;
        public int m_nMinutesFromUTC;
        public int m_nCryptKey;

        public YourIdData(CSocketsMessage rMsg)
        {
            DataBuffer pBuf = rMsg.GetPDataBuf();
            pBuf.Rewind();
            m_nId = pBuf.ReadInt();
            m_nMinutesFromUTC = pBuf.ReadInt();
            pBuf.ReadInt();
            m_nCryptKey = pBuf.ReadInt();
        }
    }
}
