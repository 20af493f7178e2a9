namespace FrameWork.SSubFrmwrk
{
    /// <summary>
    /// The lobby's logon connection: messages the logon layer leaves are handed to the lobby
    /// manager that listens to it.
    /// </summary>
    public class LobbyClientConnection : LogonClientConnection
    {
        public LobbyClientConnection(AuthenticationData rAD, int n, NetAddress addr, int nTimeout)
            : base(rAD, addr, nTimeout)
        {
        }

        protected override bool HandleMessage(CSocketsMessage rMsg)
        {
            LobbyManager pLobbyManager = m_logonLstnr as LobbyManager;
            return base.HandleMessage(rMsg) || (pLobbyManager != null && pLobbyManager.OnProcessMessage(rMsg));
        }
    }
}
