namespace FrameWork
{
    /// <summary>
    /// Class OnlineClientConnection.
    /// </summary>
    public abstract class OnlineClientConnection : LogonClientConnection
    {
        /// <summary>
        /// The m_p online manager
        /// </summary>
        protected OnlineManager m_pOnlineManager;    // back pointer
                                                     /// <summary>
                                                     /// The m_n online identifier
                                                     /// </summary>
        protected int m_nOnlineId;           // logon id for online (id in m_atUser) - set after login

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineClientConnection" /> class.
        /// </summary>
        /// <param name="rAD">The r ad.</param>
        /// <param name="rAddr">The r addr.</param>
        /// <param name="nTimeoutSecs">The n timeout secs.</param>
        public OnlineClientConnection(AuthenticationData rAD, NetAddress rAddr, int nTimeoutSecs) : base(rAD, rAddr, nTimeoutSecs)
        {
            // Copies m_nId at construction time; IdReceived updates this value after login.
            m_nOnlineId = m_nId;
        }


        /// <summary>
        /// Sets the p online manager.
        /// </summary>
        /// <param name="pOnlineManager">The p online manager.</param>
        public void SetPOnlineManager(OnlineManager pOnlineManager)
        {
            m_pOnlineManager = pOnlineManager;
        }

        /// <summary>
        /// Gets the n online identifier.
        /// </summary>
        /// <returns>System.Int32.</returns>
        public int GetNOnlineId()
        {
            return m_nOnlineId;
        }

        /// <summary>
        /// Messages the handler for the OnlineClientConnection class.
        /// </summary>
        /// <param name="rMsg">The r MSG.</param>
        /// <returns>true if the message was handled, false otherwise.</returns>
        protected override bool HandleMessage(CSocketsMessage rMsg)
        {
            // Messages are offered to the manager only when the logon layer did not handle them
            // and a manager has been set.
            return base.HandleMessage(rMsg) || ((m_pOnlineManager != null) && m_pOnlineManager.ProcessMessage(rMsg));
        }

        /// <summary>
        /// Ids the received.
        /// </summary>
        /// <param name="rIdData">The r id data.</param>
        public override void IdReceived(YourIdData rIdData)
        {
            // Replaces the base behavior, so m_bIdReceived and the lobby manager are not touched
            // on this path.
            m_nId = rIdData.m_nId;
            m_nOnlineId = rIdData.m_nId;
            if (m_pOnlineManager != null)
            {
                m_pOnlineManager.IdReceived(rIdData);
            }
        }

        /// <summary>
        /// Called when [receive identifier timeout].
        /// </summary>
        public override void OnReceiveIdTimeout()
        {
            // Each override below forwards only to the OnlineManager, not to the lobby manager
            // used by the base class.
            if (m_pOnlineManager != null)
            {
                m_pOnlineManager.OnReceiveIdTimeout();
            }
        }

        /// <summary>
        /// Called when [invalid password].
        /// </summary>
        public override void OnInvalidPassword()
        {
            if (m_pOnlineManager != null)
            {
                m_pOnlineManager.OnInvalidPassword();
            }
        }

        /// <summary>
        /// Called when [already logged on].
        /// </summary>
        public override void OnAlreadyLoggedOn()
        {
            if (m_pOnlineManager != null)
            {
                m_pOnlineManager.OnAlreadyLoggedOn();
            }
        }

        /// <summary>
        /// Called when [account lockout].
        /// </summary>
        public override void OnAccountLockout()
        {
            if (m_pOnlineManager != null)
            {
                m_pOnlineManager.OnAccountLockout();
            }
        }

        /// <summary>
        /// Called when [guid disabled].
        /// </summary>
        public override void OnGuidDisabled()
        {
            if (m_pOnlineManager != null)
            {
                m_pOnlineManager.OnGuidDisabled();
            }
        }

        /// <summary>
        /// Called when [connect error].
        /// </summary>
        public void OnConnectError()
        {
            if (m_pOnlineManager != null)
            {
                m_pOnlineManager.OnConnectError();
            }
        }
    }
}
