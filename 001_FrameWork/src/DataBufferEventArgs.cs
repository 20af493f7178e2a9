using System;

namespace FrameWork
{
    /// <summary>
    /// Event arguments carrying one data buffer.
    /// </summary>
    public class DataBufferEventArgs : EventArgs
    {
        public DataBufferEventArgs(DataBuffer _buf)
        {
            Buffer = _buf;
        }
        public DataBuffer Buffer { get; }
    }
}
