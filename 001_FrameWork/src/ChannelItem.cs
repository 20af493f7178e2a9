/*
 * Serializes one channel list entry. It writes the title and type from the ListItem base, then id,
 * flags, people count, minimum rank and a reserved short, then an empty sized section. Reading
 * mirrors writing field for field.
 */
using FrameWork;

namespace FrameWork
{
    public class ChannelItem : ListItem
    {
        protected int m_nPeople;
        protected int m_nId;
        protected int m_nFlags;
        protected short m_nMinimumRank;
        protected short m_nReserved1;

        public override void WriteToDataBuffer(DataBuffer _pDataBuf)
        {
            _pDataBuf.WriteString(m_strTitle);
            _pDataBuf.WriteInt(m_eType);
            _pDataBuf.WriteInt(m_nId);
            _pDataBuf.WriteInt(m_nFlags);
            _pDataBuf.WriteInt(m_nPeople);
            _pDataBuf.WriteShort(m_nMinimumRank);
            _pDataBuf.WriteShort(m_nReserved1);
            // An empty sized section is still written so the reader's BeginSizedRead/EndSizedRead
            // pair finds one in the same place.
            _pDataBuf.BeginSizedWrite();
            _pDataBuf.EndSizedWrite();
        }

        public override bool ReadFromDataBuffer(DataBuffer _pDataBuf)
        {
            bool b;
            // The title is read with a limit of 50. If that read fails, nothing else is read and
            // the method returns false.
            b = _pDataBuf.ReadString(ref m_strTitle, 50UL);
            if (b)
            {
                // m_eType passes through a short, so only the low 16 bits of the int survive,
                // sign-extended.
                m_eType = (short)_pDataBuf.ReadInt();
                m_nId = _pDataBuf.ReadInt();
                m_nFlags = _pDataBuf.ReadInt();
                m_nPeople = _pDataBuf.ReadInt();
                m_nMinimumRank = _pDataBuf.ReadShort();
                m_nReserved1 = _pDataBuf.ReadShort();
                _pDataBuf.BeginSizedRead();
                _pDataBuf.EndSizedRead();
                return true;
            }
            return false;
        }
    }
}
