namespace FrameWork
{
    /// <summary>
    /// The lobby's logon connection: messages the logon layer leaves are handed to the lobby
    /// manager.
    /// </summary>
    public class LobbyClientConnection : LogonClientConnection
    {
        public LobbyClientConnection(AuthenticationData rAD, int n, NetAddress addr, int nTimeout)
            : base(rAD, addr, nTimeout)
        {
        }

        protected override bool HandleMessage(CSocketsMessage rMsg)
        {
            return base.HandleMessage(rMsg) || (m_pLobbyManager != null && m_pLobbyManager.OnProcessMessage(rMsg));
        }
    }
}
