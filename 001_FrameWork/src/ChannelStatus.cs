/*
 * Holds one channel's id, people count and a reserved int, written and read as three ints in that
 * order. ReadFromDataBuffer always returns true.
 */
using FrameWork;

namespace FrameWork
{
    public class ChannelStatus
    {
        public void WriteToDataBuffer(DataBuffer rBuf)
        {
            rBuf.WriteInt(m_idChannel);
            rBuf.WriteInt(m_nPeople);
            rBuf.WriteInt(m_nReserved);
        }
        public bool ReadFromDataBuffer(DataBuffer rBuf)
        {
            m_idChannel = rBuf.ReadInt();
            m_nPeople = rBuf.ReadInt();
            m_nReserved = rBuf.ReadInt();
            return true;
        }

        /// <summary>
        /// Public auto-properties despite the m_ prefix, which lets ChannelStatusChange set them
        /// directly.
        /// </summary>
        public int m_idChannel { get; set; }
        public int m_nPeople { get; set; }
        public int m_nReserved { get; set; }
    };
}
