/*
 * Describes a partial update to a client's data. An IntFlags word says which of status, text and
 * two extra values are present. Only those are written or read, after a fixed header of flags,
 * connection quality, a reserved short and the client id. The status and value setters store the
 * value and raise the matching flag, so GetSocketsMessage carries exactly what was set.
 * ApplyStatusChange merges the carried status into an existing status word, group by group.
 */
using System;

namespace FrameWork
{
    public class ClientDataChange : IntFlags
    {
        /// <summary>
        /// One bit per optional part. CSC_ADDRESS and CSC_CONNQUAL are not checked by the read or
        /// write here; connection quality and id are always in the header.
        /// </summary>
        [Flags]
        public enum CDC
        {
            CSC_STATUS = (1 << 0),
            CSC_TEXT = (1 << 1),
            CSC_VALUE1 = (1 << 2),
            CSC_VALUE2 = (1 << 3),
            CSC_ADDRESS = (1 << 4),
            CSC_CONNQUAL = (1 << 5)
        }

        int m_eStatus;
        string m_strText;
        int m_nId;
        short m_nConnQual;
        short m_nReserved;
        int m_nVal1;
        int m_nVal2;

        public ClientDataChange()
        {
        }
        /// <summary>
        /// Marks only the status as present, so a message built from this carries the header plus
        /// the status int.
        /// </summary>
        public ClientDataChange(int eStatus)
        {
            m_eStatus = eStatus;
            m_nFlags = (int)CDC.CSC_STATUS;
            m_nReserved = default;
            m_nConnQual = default;
            m_nVal1 = default;
            m_nVal2 = default;
        }
        public ClientDataChange(CSocketsMessage rMsg)
        {
            DataBuffer aDataBuf = rMsg.GetPDataBuf();
            ReadFromDataBuffer(ref aDataBuf);
        }

        /// <summary>
        /// After the header the order is value 1, value 2, status, text. ReadFromDataBuffer reads
        /// in the same order and decides from the same flags, so the two methods must change
        /// together.
        /// </summary>
        void WriteToDataBuffer(ref DataBuffer rDataBuf)
        {
            rDataBuf.WriteInt(m_nFlags);
            rDataBuf.WriteShort(m_nConnQual);
            rDataBuf.WriteShort(m_nReserved);
            rDataBuf.WriteInt(m_nId);

            if (ISFLAG((int)CDC.CSC_VALUE1))
            {
                rDataBuf.WriteInt(m_nVal1);
            }
            if (ISFLAG((int)CDC.CSC_VALUE2))
            {
                rDataBuf.WriteInt(m_nVal2);
            }

            if (ISFLAG((int)CDC.CSC_STATUS))
            {
                rDataBuf.WriteInt(m_eStatus);
            }
            if (ISFLAG((int)CDC.CSC_TEXT))
            {
                rDataBuf.WriteString(m_strText);
            }
        }
        public bool ReadFromDataBuffer(ref DataBuffer rDataBuf)
        {
            m_nFlags = rDataBuf.ReadInt();
            m_nConnQual = rDataBuf.ReadShort();
            m_nReserved = rDataBuf.ReadShort();
            m_nId = rDataBuf.ReadInt();

            if (ISFLAG((int)CDC.CSC_VALUE1))
            {
                m_nVal1 = rDataBuf.ReadInt();
            }
            if (ISFLAG((int)CDC.CSC_VALUE2))
            {
                m_nVal2 = rDataBuf.ReadInt();
            }

            if (ISFLAG((int)CDC.CSC_STATUS))
            {
                m_eStatus = rDataBuf.ReadInt();
            }
            if (ISFLAG((int)CDC.CSC_TEXT))
            {
                // Text is read with a limit of 65, the same as ClientData's text.
                rDataBuf.ReadString(ref m_strText, 65UL);
            }
            return true;
        }
        public CSocketsMessage GetSocketsMessage()
        {
            CSocketsMessage msg = new CSocketsMessage(SocketsMessageType.CLIENTDATACHANGE);
            DataBuffer aDataBuf = msg.GetPDataBuf();
            WriteToDataBuffer(ref aDataBuf);
            return msg;
        }

        /// <summary>
        /// For each of the P, A, B and S groups that the new status touches, clears that whole
        /// group in rNStatus and then ORs in the new status. Groups the new status leaves at zero
        /// keep their old bits. For example, if the old status has A and S bits and the new one has
        /// only an A bit, the A group is replaced and the S bits stay. Returns true only when the
        /// value differs.
        /// </summary>
        public bool ApplyStatusChange(ref int rNStatus)
        {
            int origStatus = rNStatus;
            if (IsStatusChange())
            {
                if ((GetStatus() & (int)GSTAT.CS_PMASK) > 0)
                {
                    rNStatus &= ~((int)GSTAT.CS_PMASK);
                }
                if ((GetStatus() & (int)GSTAT.CS_AMASK) > 0)
                {
                    rNStatus &= ~((int)GSTAT.CS_AMASK);
                }
                if ((GetStatus() & (int)GSTAT.CS_BMASK) > 0)
                {
                    rNStatus &= ~((int)GSTAT.CS_BMASK);
                }
                if ((GetStatus() & (int)GSTAT.CS_SMASK) > 0)
                {
                    rNStatus &= ~((int)GSTAT.CS_SMASK);
                }

                rNStatus |= GetStatus();
            }
            return origStatus != rNStatus;
        }

        #region Get/Set/Is methods
        public int GetStatus()
        {
            return m_eStatus;
        }
        /// <summary>
        /// Unlike SetNId, the status and value setters also raise their flag, so the field gets
        /// written.
        /// </summary>
        public void SetStatus(int eStatus)
        {
            m_eStatus = eStatus;
            SETFLAG((int)CDC.CSC_STATUS, true);
        }
        public string GetText()
        {
            return m_strText;
        }
        public bool IsTextChange()
        {
            return ISFLAG((int)CDC.CSC_TEXT);
        }
        public bool IsStatusChange()
        {
            return ISFLAG((int)CDC.CSC_STATUS);
        }
        public int GetNId()
        {
            return m_nId;
        }
        /// <summary>
        /// No flag is raised because the id is always part of the header.
        /// </summary>
        public void SetNId(int nId)
        {
            m_nId = nId;
        }

        public int GetNVal1()
        {
            return m_nVal1;
        }
        public void SetNVal1(int nVal)
        {
            m_nVal1 = nVal;
            SETFLAG((int)CDC.CSC_VALUE1, true);
        }
        public bool IsValue1()
        {
            return (ISFLAG((int)CDC.CSC_VALUE1));
        }

        public int GetNVal2()
        {
            return m_nVal2;
        }
        public void SetNVal2(int nVal)
        {
            m_nVal2 = nVal;
            SETFLAG((int)CDC.CSC_VALUE2, true);
        }
        public bool IsValue2()
        {
            return (ISFLAG((int)CDC.CSC_VALUE2));
        }
        #endregion
    }
}
