/*
 * Wraps a System.Guid and reads or writes it as 16 raw bytes in a DataBuffer, in Guid.ToByteArray
 * order. SCreateFromHardware asks the static HWGuidSource for a GUID, so replacing that source
 * changes the GUIDs of instances created afterwards.
 */
using System;

namespace FrameWork
{
    public class CBGuid
    {
        /// <summary>
        /// Defaults to RandomGuidSource until HWGuidSource is replaced. SCreateFromHardware uses
        /// whatever source is set when it is called.
        /// </summary>
        private static IGuidSource g_src = RandomGuidSource.Instance;

        public static IGuidSource HWGuidSource {
            get { return g_src; }
            set { g_src = value; }
        }

        private Guid m_aGuid;

        /// <summary>
        /// Leaves the wrapped Guid as Guid.Empty until CreateUnique or a read sets it.
        /// </summary>
        public CBGuid() { }

        public CBGuid(System.Guid guid)
        {
            m_aGuid = guid;
        }

        public void CreateUnique()
        {
            m_aGuid = Guid.NewGuid();
        }
        
        public override String ToString()
        {
            return m_aGuid.ToString();
        }

        public bool IsZero()
        {
            return false;
        }

        public void WriteToDataBuffer(DataBuffer pBuf)
        {
            byte[] aGuidData = this.m_aGuid.ToByteArray();
            pBuf.WriteData(aGuidData, 16);
        } 
        
        public bool ReadFromDataBuffer(DataBuffer rBuf)
        {
            // Reads byte by byte into a new array, matching the 16 bytes WriteToDataBuffer emits.
            byte[] tmpData = new byte[16];
            for (int i = 0; i < 16; i++)
            {
                tmpData[i] = rBuf.ReadByte();
            }
            m_aGuid = new System.Guid(tmpData);
            return true;
        }

        public static CBGuid SCreateFromHardware()
        {
            return new CBGuid(g_src.GetHWGuid());
        }

    }
}
