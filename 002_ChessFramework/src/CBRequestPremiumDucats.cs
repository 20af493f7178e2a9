/*
 * Carries a premium-ducats request for a game (chairman, cost, duration, game ID and status) and
 * serializes it to a DataBuffer in that fixed order. Reading consumes the same sequence, so the
 * two methods must change together. Both are private: the message constructor rewinds and parses
 * an incoming buffer, and the private builder wraps the fields in a user-data message of subtype
 * REQUEST_PREMIUMDUCATS.
 */
using FrameWork;
namespace ChessFrameWork
{
    public class CBRequestPremiumDucats
    {
        string m_strChairman;
        int m_nCosts;
        int m_nDuration;
        int m_nGameId;
        int m_nStatus;

        /// <summary>
        /// Status codes for the request outcome; the class stores them only as the plain int
        /// m_nStatus.
        /// </summary>
        public enum REQUESTPREMIUMDUCATS
        {
            REQUESTPREMIUMDUCATS_STATUS_NONE = 0,
            REQUESTPREMIUMDUCATS_STATUS_OK,
            REQUESTPREMIUMDUCATS_STATUS_NOTENOUGHTDUCATS
        };

        /// <summary>
        /// Fields stay at their defaults: a null chairman and zero for every int.
        /// </summary>
        public CBRequestPremiumDucats()
        { }

        public CBRequestPremiumDucats(string strChairman, int nCosts, int nDuration, int nGameId, int nStatus)
        {
            m_strChairman = strChairman;
            m_nCosts = nCosts;
            m_nDuration = nDuration;
            m_nGameId = nGameId;
            m_nStatus = nStatus;
        }

        private void WriteToDataBuffer(DataBuffer rBuf)
        {
            rBuf.WriteString(m_strChairman);
            rBuf.WriteInt(m_nCosts);
            rBuf.WriteInt(m_nDuration);
            rBuf.WriteInt(m_nGameId);
            rBuf.WriteInt(m_nStatus);
        }

        private bool ReadFromDataBuffer(DataBuffer rBuf)
        {
            // The chairman string is read with a limit argument of 100, where CBPremiumDucatsData
            // passes 255.
            rBuf.ReadString(ref m_strChairman, 100);
            m_nCosts = rBuf.ReadInt();
            m_nDuration = rBuf.ReadInt();
            m_nGameId = rBuf.ReadInt();
            m_nStatus = rBuf.ReadInt();
            return true;
        }

        public CBRequestPremiumDucats(CSocketsMessage rMsg)
        {
            DataBuffer pBuf = rMsg.GetPDataBuf();
            pBuf.Rewind();
            ReadFromDataBuffer(pBuf);
        }
        private CSocketsMessage GetSocketsMessage()
        {
            UserDataMessage pMsg = new UserDataMessage(UserDataMsgType.REQUEST_PREMIUMDUCATS);
            DataBuffer pBuf = pMsg.GetPDataBuf();
            WriteToDataBuffer(pBuf);
            return pMsg;
        }

        public string GetChairman()
        {
            return m_strChairman;
        }
        public int GetCosts()
        {
            return m_nCosts;
        }
        public int GetDuration()
        {
            return m_nDuration;
        }
        public int GetGameId()
        {
            return m_nGameId;
        }
        public int GetStatus()
        {
            return m_nStatus;
        }
    };
}
