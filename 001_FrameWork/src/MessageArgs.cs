/*
 * Event arguments carrying a received message plus a Handled flag that starts false and a handler
 * can set. MessageArgs fixes the message type to CSocketsMessage and can only be created inside
 * its own assembly.
 */
using System;

namespace FrameWork
{
    public class TMessageArgs<TMsg> : EventArgs
    {
        public TMessageArgs(TMsg _msg)
        {
            Message = _msg;
        }
        public TMsg Message { get; }
        public bool Handled { get; set; } = false;
    }
    public class MessageArgs : TMessageArgs<CSocketsMessage>
    {
        internal MessageArgs(CSocketsMessage _msg) : base(_msg)
        { }
    }
}
