namespace FrameWork
{
    /// <summary>
    /// An in-app purchase to verify (INAPPPURCHASE): the same fields as LobbyManager.Subscribe
    /// sends, UID, product id, an empty string and the receipt, here empty.
    /// </summary>
    public class InAppPurchaseDataRequest : SocketMessageable
    {
        private string m_strUID;
        private string m_strProductId;

        public InAppPurchaseDataRequest(string strUID, string strProductId)
        {
            m_strUID = strUID;
            m_strProductId = strProductId;
        }

        protected override SocketsMessageType GetSocketsMsgType()
        {
            return SocketsMessageType.INAPPPURCHASE;
        }

        public override void WriteToDataBuffer(DataBuffer _pDataBuf)
        {
            _pDataBuf.WriteString(m_strUID);
            _pDataBuf.WriteString(m_strProductId);
            _pDataBuf.WriteString("");
            _pDataBuf.WriteString("");
        }
    }
}
