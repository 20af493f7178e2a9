namespace FrameWork
{
    /// <summary>
    /// One message of the socket protocol: a fixed header (type, user type, sender, receiver, int
    /// value) and a payload DataBuffer. FillSendBuf and ConstructFromReceiveBuf put it into and take
    /// it out of one frame; a subclass may change the codec (A3SocketsMessage).
    /// </summary>
    public class CSocketsMessage
    {
        public enum CMD_UserTypes
        {
            DOWNLOAD
        }

        /// <summary>
        /// Largest logical frame size accepted.
        /// </summary>
        public const int MAX_SOCKETSMESSAGE_LOGICALSIZE = 4 * 1024 * 1024;

        /// <summary>
        /// Header bytes after the message id: header size, check value, type, user type, hop count,
        /// sender, receiver, value.
        /// </summary>
        private const byte HEADER_SIZE = 20;

        protected uint m_iMsgId;
        protected byte m_btHeaderSize = HEADER_SIZE;
        protected short m_eType;
        protected short m_eUserType;
        protected int m_idSender;
        protected int m_idReceiver;
        protected int m_iVal;
        protected DataBuffer m_DataBuffer = new DataBuffer();

        public CSocketsMessage()
        {
        }

        public CSocketsMessage(SocketsMessageType eType)
        {
            SetSType(eType);
        }

        public CSocketsMessage(SocketsMessageType eType, int idSender, int idReceiver)
            : this((short)eType, idSender, idReceiver)
        {
        }

        public CSocketsMessage(short eType, int idSender, int idReceiver)
        {
            m_eType = eType;
            m_idSender = idSender;
            m_idReceiver = idReceiver;
        }

        public int GetSType()                           { return m_eType; }
        public void SetSType(SocketsMessageType eType)  { m_eType = (short)eType; }
        public int GetUserType()                        { return m_eUserType; }
        public void SetUserType(int nUserType)          { m_eUserType = (short)nUserType; }
        public int GetIntVal()                          { return m_iVal; }
        public void SetIntVal(int nVal)                 { m_iVal = nVal; }
        public int GetIdSender()                        { return m_idSender; }
        public int GetIdReceiver()                      { return m_idReceiver; }
        public void SetIdSender(int id)                 { m_idSender = id; }
        public void SetIdReceiver(int id)               { m_idReceiver = id; }
        public DataBuffer GetPDataBuf()                 { return m_DataBuffer; }
        public void SetDataBuffer(DataBuffer rBuf)      { m_DataBuffer = rBuf; }
        public byte GetHeaderSize()                     { return HEADER_SIZE; }
        public int GetMinimalHeaderSize()               { return HEADER_SIZE; }

        public void Address(int idSender, int idReceiver)
        {
            m_idSender = idSender;
            m_idReceiver = idReceiver;
        }

        /// <summary>
        /// Reads the message from a received frame whose position stands at the end of its data.
        /// Returns 0 when read, -1 too short, -2 too long or bad payload length, -3 bad header size,
        /// -4 bad check value.
        /// </summary>
        public virtual int ConstructFromReceiveBuf(DataBuffer rReceiveBuf, int nCryptKey)
        {
            int nLogSize = rReceiveBuf.GetLogicalSize();
            if (nLogSize < 4 + GetMinimalHeaderSize() + 4)
                return -1;
            if (nLogSize > MAX_SOCKETSMESSAGE_LOGICALSIZE)
                return -2;

            rReceiveBuf.Rewind();
            m_iMsgId = rReceiveBuf.ReadUnsigned();
            m_btHeaderSize = rReceiveBuf.ReadBYTE();
            if (m_btHeaderSize != GetHeaderSize())
                return -3;
            byte btCheckValue = rReceiveBuf.ReadBYTE();
            m_eType = rReceiveBuf.ReadShort();
            m_eUserType = rReceiveBuf.ReadShort();
            rReceiveBuf.ReadShort();    // hop count, unused here
            m_idSender = rReceiveBuf.ReadInt();
            m_idReceiver = rReceiveBuf.ReadInt();
            m_iVal = rReceiveBuf.ReadInt();
            if (btCheckValue != GetHeaderCheckValue())
                return -4;

            int nDataLength = rReceiveBuf.ReadInt();
            if (nDataLength < 0 || nDataLength > nLogSize - rReceiveBuf.GetLogicalPos())
                return -2;
            m_DataBuffer = new DataBuffer();
            m_DataBuffer.SetLogicalSize(nDataLength);
            for (int i = 0; i < nDataLength; i++)
                m_DataBuffer.WriteByte(rReceiveBuf.ReadByte());
            return 0;
        }

        /// <summary>
        /// Writes the message into rSendBuf from its start; the frame is then the first
        /// GetLogicalSize() + 4 bytes of rSendBuf.GetPBuffer().
        /// </summary>
        public virtual bool FillSendBuf(DataBuffer rSendBuf, int nCryptKey)
        {
            m_btHeaderSize = GetHeaderSize();
            rSendBuf.Rewind();
            rSendBuf.WriteUnsigned(m_iMsgId);
            rSendBuf.WriteBYTE(m_btHeaderSize);
            rSendBuf.WriteBYTE(GetHeaderCheckValue());
            rSendBuf.WriteShort(m_eType);
            rSendBuf.WriteShort(m_eUserType);
            rSendBuf.WriteShort(0);
            rSendBuf.WriteInt(m_idSender);
            rSendBuf.WriteInt(m_idReceiver);
            rSendBuf.WriteInt(m_iVal);
            rSendBuf.WriteBuffer(m_DataBuffer);
            return rSendBuf.GetLogicalSize() <= MAX_SOCKETSMESSAGE_LOGICALSIZE;
        }

        protected virtual byte GetHeaderCheckValue()
        {
            return (byte)((13 * (m_idReceiver + m_idSender + m_iMsgId + m_eType + m_eUserType + m_btHeaderSize)) & 255);
        }
    }
}
