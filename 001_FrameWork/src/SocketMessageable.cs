namespace FrameWork
{
    /// <summary>
    /// Base of the data classes that travel as the payload of one socket message: the constructor
    /// with a message reads the payload, GetSocketsMessage builds a message of the subclass' type
    /// and user type from WriteToDataBuffer.
    /// </summary>
    public abstract class SocketMessageable : ISocketMessageable, IDataBufferSerializable
    {
        protected SocketMessageable()
        {
        }

        protected SocketMessageable(CSocketsMessage _msg)
        {
            DataBuffer pBuf = _msg.GetPDataBuf();
            pBuf.Rewind();
            ReadFromDataBuffer(pBuf);
        }

        protected virtual SocketsMessageType GetSocketsMsgType()
        {
            return SocketsMessageType.USER;
        }

        protected virtual int GetUserMsgType()
        {
            return 0;
        }

        public virtual bool ReadFromDataBuffer(DataBuffer _pDataBuf)
        {
            return true;
        }

        public virtual void WriteToDataBuffer(DataBuffer _pDataBuf)
        {
        }

        public CSocketsMessage GetSocketsMessage()
        {
            CSocketsMessage aMsg = new CSocketsMessage(GetSocketsMsgType());
            aMsg.SetUserType(GetUserMsgType());
            WriteToDataBuffer(aMsg.GetPDataBuf());
            return aMsg;
        }
    }
}
