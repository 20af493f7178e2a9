/*
 * Connection subclass that accepts logon data and a connection id but passes only the address to
 * its base.
 */
namespace FrameWork
{
    public class OnlineClientSideConnection : SilverlightClientConnection
    {
        public OnlineClientSideConnection(NetAddress aAddress, LogonData aLogData, int nConnectionId) : base(aAddress)
        {
        }
    }
}
