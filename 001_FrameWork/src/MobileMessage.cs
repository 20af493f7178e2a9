namespace FrameWork
{
    /// <summary>
    /// The socket message of the mobile and one-time clients.
    /// </summary>
    public class MobileMessage : CSocketsMessage
    {
        public MobileMessage()
        {
        }

        public MobileMessage(short eType) : base(eType, 0, 0)
        {
        }
    }
}
