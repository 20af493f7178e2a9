/*
 * Requests a player's data under the dedicated MSG_GETUSERDATA socket type, leaving the user-data
 * subtype UNDEFINED; the static helper returns the built message.
 */
using System;
using FrameWork;
namespace ChessFrameWork {
    public class CBGetPlayerData : CBGetPerUserData
    {
        public CBGetPlayerData(String _strUID) : 
            base(_strUID, SocketsMessageType.MSG_GETUSERDATA)
        {
        }

        static public CSocketsMessage GetSocketsMessage(String _strUID)
        {
            CBGetPerUserData          t=new CBGetPlayerData(_strUID);
            return(t.GetSocketsMessage());
        }
    }
}
