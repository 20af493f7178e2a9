/*
 * Holds a premium-ducats record for one game (chairman, kibitzer, game ID, status) and converts it
 * to and from a DataBuffer. The write and read methods must keep the same field order, two strings
 * then status then game ID, because the reader consumes fields by position. Incoming messages are
 * parsed through the message constructor, which rewinds the buffer first; outgoing ones are
 * wrapped in a user-data message of subtype PREMIUMDUCATSDATA.
 */
using FrameWork;
namespace ChessFrameWork
{
    public class CBPremiumDucatsData
    {
        string m_strChairman;
        string m_strKibitzer;
        int m_nGameId;
        int m_nStatus;

        /// <summary>
        /// m_nStatus is a plain int, and SetStatus accepts any int, so nothing here limits it to
        /// these values.
        /// </summary>
        public enum PREMIUMDUCATS
        {
            PREMIUMDUCATS_STATUS_NONE = 0,
            PREMIUMDUCATS_STATUS_DECLINED,
            PREMIUMDUCATS_STATUS_ACCEPTED
        };

        public CBPremiumDucatsData(string strChairman, string strKibitzer, int nGameId, int nStatus)
        {
            m_strChairman = strChairman;
            m_strKibitzer = strKibitzer;
            m_nStatus = nStatus;
            m_nGameId = nGameId;
        }

        /// <summary>
        /// Leaves every field at its default (null strings, zero ints) until ReadFromDataBuffer
        /// fills it.
        /// </summary>
        public CBPremiumDucatsData()
        {}

        public void WriteToDataBuffer(DataBuffer rBuf)
        {
            rBuf.WriteString(m_strChairman);
            rBuf.WriteString(m_strKibitzer);
            rBuf.WriteInt(m_nStatus);
            rBuf.WriteInt(m_nGameId);
        }

        public bool ReadFromDataBuffer(DataBuffer rBuf)
        {
            rBuf.ReadString(ref m_strChairman, 255);
            rBuf.ReadString(ref m_strKibitzer, 255);
            m_nStatus = rBuf.ReadInt();
            m_nGameId = rBuf.ReadInt();
            return true;
        }

        public CBPremiumDucatsData(CSocketsMessage rMsg)
        {
            DataBuffer pBuf = rMsg.GetPDataBuf();
            pBuf.Rewind();
            ReadFromDataBuffer(pBuf);
        }
        private CSocketsMessage GetSocketsMessage()
        {
            UserDataMessage pMsg = new UserDataMessage(UserDataMsgType.PREMIUMDUCATSDATA);
            DataBuffer pBuf = pMsg.GetPDataBuf();
            WriteToDataBuffer(pBuf);
            return pMsg;
        }

        public string GetChairman()
        {
            return m_strChairman;
        }
        public string GetKibitzer()
        {
            return m_strKibitzer;
        }
        public int GetGameId()
        {
            return m_nGameId;
        }

        public int GetStatus()
        {
            return m_nStatus;
        }
        public void SetStatus(int n)
        {
            m_nStatus = n;
        }
    };
}
