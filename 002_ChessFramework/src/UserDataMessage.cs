/*
 * Builds a user-data-server socket message whose user type field stores the given subtype as a
 * short.
 */
using FrameWork;

namespace ChessFrameWork
{
    public class UserDataMessage : CSocketsMessage
    {
        public UserDataMessage(UserDataMsgType eType)
            : base(SocketsMessageType.USER_DATA_SERVER)
        {
            m_eUserType = (short)eType;
        }
    }
}
