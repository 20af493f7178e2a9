namespace FrameWork
{
    /// <summary>
    /// The server's answer to an in-app purchase (INAPPPURCHASE_REPLY): result (1 = success),
    /// months granted and the product id.
    /// </summary>
    public class InAppPurchaseDataReply : SocketMessageable
    {
        public int nResult;
        public int nMonths;
        public string ProductID = "";

        public InAppPurchaseDataReply(CSocketsMessage _msg) : base(_msg)
        {
        }

        /// <summary>
        /// Reads from the start of the payload, so reading it again gives the same fields.
        /// </summary>
        public override bool ReadFromDataBuffer(DataBuffer _pDataBuf)
        {
            _pDataBuf.Rewind();
            nResult = _pDataBuf.ReadInt();
            nMonths = _pDataBuf.ReadInt();
            ProductID = _pDataBuf.ReadString();
            return true;
        }
    }
}
