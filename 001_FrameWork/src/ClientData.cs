/*
 * Holds one connected client's id, status, compressed rank, flag bytes, language bytes, connection
 * quality, name and text. WriteToDataBuffer serializes them in one fixed order and
 * ReadFromDataBuffer reads them back. The byteFlags base keeps the main flag byte, which the
 * Has/Is/Set accessors test and change through ISFLAG and SETFLAG. A second flag byte is packed
 * with a reserved byte into one 16-bit value on the wire. ApplyClientDataChange merges a
 * ClientDataChange into this object and reports whether status or text changed.
 */
using System;

namespace FrameWork
{
    public class ClientData : byteFlags
    {
        int m_nId;
        protected int m_eStatus;
        protected int m_nRankCompressed;
        /// <summary>
        /// Starts at 1 in the constructor, while the other byte fields start at 0.
        /// </summary>
        byte m_nNonPureWindowsFlags;
        byte m_bLanguage;
        byte m_bInputLang;
        byte m_bReserved;
        byte m_bFlags2;
        ConnectionQuality m_aConnQuality;
        public string m_strName;
        public string m_strText;

        public ClientData()
        {
            m_nNonPureWindowsFlags = 1;
        }
        public virtual void WriteToDataBuffer(DataBuffer rBuf)
        {
            rBuf.WriteInt(m_nId);
            rBuf.WriteInt(m_eStatus);
            rBuf.WriteInt(m_nRankCompressed);
            rBuf.WriteByte(m_bFlags);
            rBuf.WriteByte(m_nNonPureWindowsFlags);
            rBuf.WriteByte(m_bLanguage);
            rBuf.WriteByte(m_bInputLang);
            // Flags2 goes in the low byte and the reserved byte in the high byte. For example,
            // flags2 0x05 with reserved 0x01 gives 0x0105.
            UInt16 temp = (UInt16)(m_bFlags2 | (m_bReserved << 8));
            rBuf.WriteUShort(temp);
            rBuf.WriteShort(m_aConnQuality.m_nVal);
            rBuf.WriteString(m_strName);
            rBuf.WriteString(m_strText);
        }

        public virtual bool ReadFromDataBuffer(DataBuffer rBuf)
        {
            m_nId = rBuf.ReadInt();
            // Only the low 16 bits of the status are kept.
            m_eStatus = rBuf.ReadInt() & 0xffff;
            m_nRankCompressed = rBuf.ReadInt();
            m_bFlags = rBuf.ReadByte();
            m_nNonPureWindowsFlags = rBuf.ReadByte();
            m_bLanguage = rBuf.ReadByte();
            m_bInputLang = rBuf.ReadByte();
            // Unpacks the 16-bit value written above. The shift on a negative short sign-extends,
            // but the byte cast keeps only the original high byte, so 0x8105 still yields 0x81 and
            // 0x05.
            short temp = rBuf.ReadShort();
            m_bFlags2 = (byte)(temp & 0xFF);
            m_bReserved = (byte)(temp >> 8);
            // A new ConnectionQuality is built from the short on every read.
            m_aConnQuality = new ConnectionQuality(rBuf.ReadShort());
            // Name and text are each read with a limit of 65.
            rBuf.ReadString(ref m_strName, 65);
            rBuf.ReadString(ref m_strText, 65);
            return true;
        }
        public int GetNId()
        {
            return m_nId;
        }
        public string GetName()
        {
            return m_strName;
        }
        public void SetName(string strName)
        {
            m_strName = strName;
        }
        public void SetText(string strText)
        {
            m_strText = strText;
        }
        public string GetText()
        {
            return m_strText;
        }
        public ConnectionQuality GetConnQuality()
        {
            return m_aConnQuality;
        }
        public void SetConnQuality(ConnectionQuality rCQ)
        {
            m_aConnQuality = rCQ;
        }
        public int GetNRankCompressed()
        {
            return m_nRankCompressed;
        }
        public void SetNRankCompressed(int e)
        {
            m_nRankCompressed = e;
        }
        public int GetStatus()
        {
            return m_eStatus;
        }
        public void SetStatus(int e)
        {
            m_eStatus = e;
        }

        #region
        public byte GetInputLang()
        {
            return m_bInputLang;
        }
        public void SetInputLang(byte e)
        {
            m_bInputLang = e;
        }
        // These methods access flags
        public bool HasOptimalClient()
        {
            // Each Has/Is and Set pair works on one ClientDataFlags bit of the flag byte held by
            // the byteFlags base.
            return ISFLAG((byte)ClientDataFlags.CDATAFLAGS_OPTIMALCLIENT);
        }
        public void SetHasOptimalClient(bool b)
        {
            SETFLAG((byte)ClientDataFlags.CDATAFLAGS_OPTIMALCLIENT, b);
        }
        public bool HasSerial()
        {
            return ISFLAG((byte)ClientDataFlags.CDATAFLAGS_SERIAL);
        }
        public void SetHasSerial(bool b)
        {
            SETFLAG((byte)ClientDataFlags.CDATAFLAGS_SERIAL, b);
        }
        public bool HasSuspected()
        {
            return ISFLAG((byte)ClientDataFlags.CDATAFLAGS_SUSPECTED);
        }
        public void SetHasSuspected(bool b)
        {
            SETFLAG((byte)ClientDataFlags.CDATAFLAGS_SUSPECTED, b);
        }
        public bool HasMobileClient()
        {
            return ISFLAG((byte)ClientDataFlags.CDATAFLAGS_MOBILECLIENT);
        }
        public void SetHasMobileClient(bool b)
        {
            SETFLAG((byte)ClientDataFlags.CDATAFLAGS_MOBILECLIENT, b);
        }
        public bool IsSilenced()
        {
            return ISFLAG((byte)ClientDataFlags.CDATAFLAGS_SILENCED);
        }
        public void SetSilenced(bool b)
        {
            SETFLAG((byte)ClientDataFlags.CDATAFLAGS_SILENCED, b);
        }
        public bool IsNoDucats()
        {
            return ISFLAG((byte)ClientDataFlags.CDATAFLAGS_NODUCATS);
        }
        public void SetNoDucats(bool b)
        {
            SETFLAG((byte)ClientDataFlags.CDATAFLAGS_NODUCATS, b);
        }
        public bool IsNoRatedGames()
        {
            return ISFLAG((byte)ClientDataFlags.CDATAFLAGS_NORATEDGAMES);
        }
        public void SetNoRatedGames(bool b)
        {
            SETFLAG((byte)ClientDataFlags.CDATAFLAGS_NORATEDGAMES, b);
        }
        public bool IsLogged()
        {
            return ISFLAG((byte)ClientDataFlags.CDATAFLAGS_LOGGED);
        }
        public void SetLogged(bool b)
        {
            SETFLAG((byte)ClientDataFlags.CDATAFLAGS_LOGGED, b);
        }
        #endregion

        /// <summary>
        /// The status result is taken first and the text comparison is OR-ed in, so true means
        /// either part changed. The text is stored even when it is unchanged.
        /// </summary>
        public virtual bool ApplyClientDataChange(ClientDataChange rCDC)
        {
            bool bChanged = false;



            // update status	
            if (rCDC.IsStatusChange())
            {
                // ApplyStatusChange updates m_eStatus in place through ref and reports whether it
                // differs from before.
                bChanged = rCDC.ApplyStatusChange(ref m_eStatus);
            }

            // update text
            if (rCDC.IsTextChange())
            {
                // String != compares values, so setting the same text again does not count as a
                // change.
                bChanged |= GetText() != rCDC.GetText();
                SetText(rCDC.GetText());		// update text
            }
            return bChanged;
        }

        /// <summary>
        /// Works on m_bFlags2 the way SETFLAG and ISFLAG work on the base flag byte. The byte cast
        /// of ~n clears exactly the bits in n.
        /// </summary>
        void SETFLAG2(byte n, bool boo)
        {
            if (boo) m_bFlags2 |= (n);
            else m_bFlags2 &= (byte)(~n);
        }
        bool ISFLAG2(byte n)
        {
            return ((m_bFlags2 & n) != 0);
        }
    }
}
