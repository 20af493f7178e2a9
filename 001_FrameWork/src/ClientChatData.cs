/*
 * Client-side chat message built either from a text string or from a received socket message.
 * Construction and message building are left to CBChatStreamData.
 */
using FrameWork;

namespace FrameWork
{
    public class ClientChatData : CBChatStreamData, ISocketMessageable
    {
        public ClientChatData(string strMsg) : base(strMsg, 0, 0)
        {

        }
        public ClientChatData(CSocketsMessage rMsg) : base(rMsg)
        {

        }
        /// <summary>
        /// Explicit interface member that forwards to the inherited GetSocketsMessage.
        /// </summary>
        CSocketsMessage ISocketMessageable.GetSocketsMessage() => GetSocketsMessage();
    }
}
