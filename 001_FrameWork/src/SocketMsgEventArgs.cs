using System;

namespace FrameWork
{
    /// <summary>
    /// Event arguments carrying one socket message.
    /// </summary>
    public class SocketMsgEventArgs : EventArgs
    {
        public SocketMsgEventArgs(CSocketsMessage _msg)
        {
            Message = _msg;
        }
        public CSocketsMessage Message { get; }
    }
}
