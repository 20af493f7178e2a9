/*
 * One-time connection for command statistics that differs only in creating every message as a
 * MobileMessage.
 */
namespace FrameWork
{
    public class CmdStatOneTimeConnection : OneTimeConnection
    {
        public CmdStatOneTimeConnection(NetAddress rAddr, CmdStatOneTimeRequester pRequester)
            : base(rAddr, pRequester)
        {
        }

        /// <summary>
        /// Request builds its outgoing message through this factory, so the request is a
        /// MobileMessage.
        /// </summary>
        public override CSocketsMessage CreateNewSocketMessage()
        {
            return new MobileMessage();
        }
    }
}
