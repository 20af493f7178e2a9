/*
 * Carries a follow event and moves it into or out of a sockets message. The event holds a followed
 * player id, a game id, a reserved int, an event type and a text field. The message constructor
 * reads the fields in exactly the order GetSocketsMessage writes them, so the two methods must
 * change together. The event type is stored as a 16-bit value, and the accessors cast it back to
 * FollowEventType.
 */
using System;
using FrameWork;

namespace ChessFrameWork
{
    public class CBFollowData 
    {
        private int m_idFollowedPlayer;
        private int m_idGame;
        private int m_nReserved;
        private String m_strData;
        private Int16 m_eType;

        /// <summary>
        /// The text field is not set here and stays null until SetStrData is called.
        /// </summary>
        public CBFollowData(FollowEventType eType)
        {
            m_eType = (Int16)eType;
            m_idFollowedPlayer = 0;
            m_nReserved = 0;
            m_idGame = 0;
        }

        public CBFollowData(CSocketsMessage rMsg) 
        {
            DataBuffer pData = rMsg.GetPDataBuf();
            pData.Rewind();
            m_idFollowedPlayer = pData.ReadInt();
            m_idGame = pData.ReadInt();
            m_nReserved = pData.ReadInt();
            m_eType = pData.ReadShort();
            pData.ReadString(ref m_strData, 200);
            using (var _ = pData.BeginRead())
            {
            }
            
        }

        private CSocketsMessage GetSocketsMessage() 
        {
            // The message is created with the FOLLOWEVENT user type before its buffer is filled.
            UserDataMessage aRet = new UserDataMessage(UserDataMsgType.FOLLOWEVENT);
            DataBuffer pData = aRet.GetPDataBuf();
            pData.WriteInt(m_idFollowedPlayer);
            pData.WriteInt(m_idGame);
            pData.WriteInt(m_nReserved);
            pData.WriteShort(m_eType);
            pData.WriteString(m_strData);
            using (var _ = pData.BeginWrite())
            {
            }
            
            return aRet;
        }

        public FollowEventType GetFType() { return (FollowEventType)m_eType; }
        public void SetFType(FollowEventType e) { m_eType = (Int16)e; }
        public int GetIdFollowedPlayer() { return m_idFollowedPlayer; }
        public void SetIdFollowedPlayer(int id) { m_idFollowedPlayer = id; }
        public int GetIdGame() { return m_idGame; }
        public void SetIdGame(int id) { m_idGame = id; }
        public String GetStrData() { return m_strData; }
        public void SetStrData(String rStr) { m_strData = rStr; }
    } 
}
