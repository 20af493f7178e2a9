/*
 * Event arguments that carry no data beyond EventArgs itself.
 */
using System;

namespace FrameWork
{
    public class ConnectArgs : EventArgs
    {
        public ConnectArgs()
        {
        }
    }
}
