/*
 * Online client connection that forwards its constructor arguments to the base unchanged.
 */
namespace FrameWork
{
	public class AccountsClientConnection : OnlineClientConnection
	{
		public AccountsClientConnection(AuthenticationData rAD, NetAddress aAddress, int nTimeout) : base(rAD, aAddress, nTimeout) { }
	}

}
