namespace FrameWork
{
    /// <summary>
    /// The socket message of the Silverlight and media clients; it adds the streaming request codes
    /// to CSocketsMessage.
    /// </summary>
    public class SilverlightMessage : CSocketsMessage
    {
        public enum MessageType
        {
            STREAMING = SocketsMessageType.STREAM
        }

        /// <summary>
        /// Request codes sent in the int value; each reply comes back one higher (MediaClientManager),
        /// a chunk request as 116 to 118.
        /// </summary>
        public enum StreamingServerEnum
        {
            GetAllPubPoints = 100,
            GetAllProducts = 102,
            GetAllAuthors = 104,
            GetAllCategories = 106,
            PrepareDownload = 108,
            GetChunk = 115,
            GetPreviewImage = 129
        }

        public SilverlightMessage()
        {
        }

        public SilverlightMessage(short eType) : base(eType, 0, 0)
        {
        }

        public SilverlightMessage(short eType, int idSender, int idReceiver) : base(eType, idSender, idReceiver)
        {
        }
    }
}
