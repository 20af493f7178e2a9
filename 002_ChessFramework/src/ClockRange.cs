/*
 * Stores a pair of minutes and seconds and writes or reads it to a DataBuffer as two ints, minutes
 * first; the read keeps whatever values arrive and reports success with true.
 */
using FrameWork;

namespace ChessFrameWork
{
    public class ClockRange : IDataBufferSerializable
    {
        int m_nMins = 0;     //  0 for instant time-control.
        int m_nSecs = 0;     //  0 for no Inc.

        public ClockRange()
        {
        }

        public ClockRange(ClockRange aRange)
        {
            m_nMins = aRange.m_nMins;
            m_nSecs = aRange.m_nSecs;
        }

        public void WriteToDataBuffer(DataBuffer _pDataBuf)
        {
            _pDataBuf.WriteInt(m_nMins);
            _pDataBuf.WriteInt(m_nSecs);
        }

        public bool ReadFromDataBuffer(DataBuffer _pDataBuf)
        {
            m_nMins = _pDataBuf.ReadInt();
            m_nSecs = _pDataBuf.ReadInt();
            return true;
        }

        public int Mins { get => m_nMins; set => m_nMins = value; }
        public int Secs { get => m_nSecs; set => m_nSecs = value; }
    }
}
