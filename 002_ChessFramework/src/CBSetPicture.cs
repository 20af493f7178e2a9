/*
 * Carries a user's picture bytes with a UID and a validity flag, as a user-data message of subtype
 * SETPICTURE. An incoming message goes to the base constructor and ReadFromDataBuffer decodes its
 * payload; an outgoing one is built from a UID and byte array and marked valid. The layout is UID
 * string, validity bool, byte count, then the bytes.
 */
using System;
using FrameWork;

namespace ChessFrameWork {
    public class CBSetPicture : SocketMessageable
    {
        byte []     m_aData;
        bool        m_bValid;
        String      m_strUserId;

        public CBSetPicture(CSocketsMessage _msg) : base(_msg)
        {}
        public override bool ReadFromDataBuffer(DataBuffer _pDataBuf)
        {
            m_strUserId=_pDataBuf.ReadString();
            m_bValid=_pDataBuf.ReadBool();
            int     n=_pDataBuf.ReadInt();
            // A negative count fails the read before any array is allocated; a count of 0 yields
            // an empty array.
            if(n<0)
                return false;
            m_aData=new byte[n];
            _pDataBuf.ReadData(m_aData, (ulong)n);
         
            return true;
        }

        public override void WriteToDataBuffer(DataBuffer _pDataBuf)
        {
            _pDataBuf.WriteString(this.m_strUserId);
            _pDataBuf.WriteBool(this.m_bValid);
            // A null array is written as a count of 0, so it reads back as an empty array rather
            // than null.
            if(null!=m_aData)
            { 
            	_pDataBuf.WriteInt(m_aData.Length);
               _pDataBuf.WriteData(m_aData, m_aData.Length);
            }
            else
            	_pDataBuf.WriteInt(0);
        }
        public CBSetPicture(String _strUID, byte[] _arrData)
        {
            m_strUserId = _strUID;
            m_aData = _arrData;
            m_bValid = true;
        }

        protected override int GetUserMsgType()
        {
            return (int)UserDataMsgType.SETPICTURE;
        }

        public byte[] GetData()
        {
            return m_aData;
        }

        public bool IsValid()
        {
            return m_bValid;
        }

        public String UID
        {
            set
            {
                m_strUserId = value;
            }
            get
            {
                return m_strUserId;
            }
        }
    };
}
