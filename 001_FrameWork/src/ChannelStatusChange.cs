/*
 * Carries a batch of per-channel people counts plus an all-channels flag. One constructor parses a
 * payload laid out as a count, that many ChannelStatus records, a bool and a reserved int. The
 * other constructor preallocates empty slots that AddPeople fills in order. GetSocketsMessage then
 * writes the same layout back out.
 */
using System.Collections.Generic;
using FrameWork;

namespace FrameWork
{
    public class ChannelStatusChange
    {
        protected int m_nData;
        protected int m_nMaxData;
        protected bool m_bAllChannels;
        protected int m_nReserved;
        protected List<ChannelStatus> m_pStatusData = new List<ChannelStatus>();

        public ChannelStatusChange(ref CSocketsMessage rMsg)
        {
            DataBuffer aBuf = rMsg.GetPDataBuf();
            aBuf.Rewind();
            m_nData = aBuf.ReadInt();

            // Only counts from 1 to 199 read records. Any other count skips the loop and leaves
            // the list empty, and the bool and int are read right after the count.
            if (m_nData > 0 && m_nData < 200)
            {
                m_nMaxData = m_nData;
                m_pStatusData = new List<ChannelStatus>();
                for (int i = 0; i < m_nData; i++)
                {
                    ChannelStatus aNew = new ChannelStatus();
                    aNew.ReadFromDataBuffer(aBuf);
                    m_pStatusData.Add(aNew);
                }
            }

            m_bAllChannels = aBuf.ReadBool();
            m_nReserved = aBuf.ReadInt();
        }

        /// <summary>
        /// Creates nData empty slots while m_nData stays at 0, so a message built now carries no
        /// records until AddPeople is called.
        /// </summary>
        public ChannelStatusChange(int nData)
        {
            m_nMaxData = nData;
            for (int i = 0; i < m_nMaxData; i++)
            {
                ChannelStatus aNew = new ChannelStatus();
                m_pStatusData.Add(aNew);
            }
            m_bAllChannels = false;
        }


        public CSocketsMessage GetSocketsMessage()
        {

            CSocketsMessage msg = new CSocketsMessage(SocketsMessageType.CHANNELSTATUSCHANGE);
            DataBuffer aBuf = msg.GetPDataBuf();
            aBuf.WriteInt(m_nData);

            // Writes only the first m_nData entries, so unused preallocated slots are not sent.
            for (int i = 0; i < m_nData; i++)
            {
                m_pStatusData[i].WriteToDataBuffer(aBuf);
            }

            aBuf.WriteBool(m_bAllChannels);
            aBuf.WriteInt(m_nReserved);
            return msg;
        }

        public void AddPeople(int idChannel, int nPeople)
        {
            // Fills the next free slot; once all m_nMaxData slots are used, further calls do
            // nothing. For example, with new ChannelStatusChange(2), three calls fill slots 0 and
            // 1 and the third is dropped.
            if (m_nData < m_nMaxData)
            {
                m_pStatusData[m_nData].m_idChannel = idChannel;
                m_pStatusData[m_nData].m_nPeople = nPeople;
                m_nData++;
            }
        }


    }
}
