/*
 * Requests a user's picture as a user-data message with subtype GETPICTURE; the static helper
 * builds the request and returns the message obtained from it.
 */
using System;
using FrameWork;

namespace ChessFrameWork {
    public class CBGetPicture : CBGetPerUserData
    {
        public CBGetPicture(String _strUID) 
            : base(_strUID, UserDataMsgType.GETPICTURE)
        {
        }

        static public CSocketsMessage GetSocketsMessage(String _strUID)
        {
            CBGetPerUserData t        =    new CBGetPicture(_strUID);
            return (t.GetSocketsMessage());
        }
    }
}
