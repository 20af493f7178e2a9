/*
 * Builds an outgoing request whose payload is a single user ID, typed either by its own socket
 * message type or as generic user data with a subtype.
 */
using System;
using FrameWork;

namespace ChessFrameWork
{
    public class CBGetPerUserData : SocketMessageable
    {
        string                  m_strUID;
        SocketsMessageType      m_msgType;
        UserDataMsgType         m_usrType;

        /// <summary>
        /// The socket type alone identifies the request, so the user-data subtype stays UNDEFINED.
        /// </summary>
        public CBGetPerUserData(String _strUID, SocketsMessageType _msgType)
        {
            this.m_strUID = _strUID;
            this.m_msgType = _msgType;
            this.m_usrType = UserDataMsgType.UNDEFINED;
        }
        public CBGetPerUserData(String _strUID, UserDataMsgType _userType) : base()
        {
            this.m_strUID = _strUID;
            this.m_msgType = SocketsMessageType.MSG_USERDATA;
            this.m_usrType = _userType;
        }
        protected override int GetUserMsgType()
        {
            return ((int)this.m_usrType);
        }

        protected override SocketsMessageType GetSocketsMsgType() {
            return (this.m_msgType);
        }
        /// <summary>
        /// The payload is the UID string alone; neither type value is written here.
        /// </summary>
        override public void WriteToDataBuffer(DataBuffer _pDataBuf) {
            _pDataBuf.WriteString(this.m_strUID);
        }
    }
}
