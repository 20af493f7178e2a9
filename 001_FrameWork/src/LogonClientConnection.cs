using System;

namespace FrameWork
{
    /// <summary>
    /// Class LogonClientConnection.
    /// </summary>
    public class LogonClientConnection : ClientSideConnection
    {
        /// <summary>
        /// Raised from CallConnect once the base connection reports a link; subscribers see the
        /// same sender and arguments as ConnectHdl received.
        /// </summary>
        public event ConnectEventHandler OnLobbyConnect;
        public delegate void LobbyConnectEventHandler(object sender, ConnectArgs e);

        /// <summary>
        /// The m_pLobby manager
        /// </summary>
        protected LobbyManager m_pLobbyManager;    // back pointer for all manager classes
                            // 0 - Normal login  1 - Guest  2 - Prepare new account
        public int m_nLoginMode { get; set; }

        /// <summary>
        /// The password
        /// </summary>
        protected string m_strPassword = "";
        /// <summary>
        /// The m_p identifier timer
        /// </summary>
        protected System.Threading.Timer m_pIdTimer;
        /// <summary>
        /// The m_n timeout
        /// </summary>
        private int m_nTimeout;
        /// <summary>
        /// The m_b shutdown
        /// </summary>
        private bool m_bShutdown;
        /// <summary>
        /// The m_b id received
        /// </summary>
        private bool m_bIdReceived;
        /// <summary>
        /// Holds the credentials passed to the constructor; DoLogon reads from its own argument,
        /// not from this field.
        /// </summary>
        public AuthenticationData rAD = new AuthenticationData();
        public event YourIdEventHandler OnYourId;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogonClientConnection" /> class.
        /// </summary>
        /// <param name="rAD">The r ad.</param>
        /// <param name="rAddr">The r addr.</param>
        /// <param name="nTimeout">The n timeout.</param>
        public LogonClientConnection(AuthenticationData rAD, NetAddress rAddr, int nTimeout) : base(rAD.UID, rAddr)
        {
            // Name, password and mode are copied out here so DoLogon and Send can work without
            // reading rAD again.
            this.rAD = rAD;
            m_strPassword = rAD.PWD;
            m_nLoginMode = rAD.m_nMode;
            m_strName = rAD.UID;
            m_netAddr = rAddr;

            // true end-2-end encryption not yet implemented
            m_nCryptKey = 0xE5813021;
            // This value replaces the one assigned just above, and ConnectHdl replaces it again
            // once the link is up.
            m_nCryptKey = 0x068C034A;
        }
        public LogonClientConnection()
        {

        }

        /// <summary>
        /// Gets the p version code.
        /// </summary>
        /// <returns>VersionCode.</returns>
        public virtual VersionCode GetPVersionCode()
        {
            // Derived classes override this to report a different version; DoLogon writes whatever
            // it returns into the logon record.
            return Settings.aVersion;
        }

        /// <summary>
        /// Does the logon.
        /// </summary>
        /// <param name="rAD">The r ad.</param>
        public virtual void DoLogon(AuthenticationData rAD)
        {
            // A null argument sends nothing and starts no timer.
            if (rAD != null)
            {
                // The 15-second timer starts before the logon is sent, so a server that never
                // answers with an id still ends in ReceiveIdTimeoutHdl.
                CreateIdTimer(15);
                m_strName = rAD.UID;
                m_strPassword = rAD.PWD;
                m_nLoginMode = rAD.m_nMode;
                LogonData aLogonData = new LogonData(m_strName, m_strPassword, m_nLoginMode);
                // The version from GetPVersionCode overrides the one the LogonData constructor
                // took from Settings.
                aLogonData.m_aVersionCode = GetPVersionCode();
                aLogonData.FillCheckSum();
                // CreateNewSocketMessage is virtual; if it returns null the logon is skipped, but
                // the timer still runs and reports a timeout.
                CSocketsMessage mes = CreateNewSocketMessage();
                if (mes != null)
                {
                    aLogonData.GetSocketsMessage(mes);
                    // Receiver 1 and sender 0 are used because no session id exists yet; Send
                    // fills in the sender only when m_nId is non-zero.
                    mes.SetIdReceiver((int)ConnectId.SERVER);
                    mes.SetIdSender((int)ConnectId.NONE);
                    Send(mes);
                }
                if (m_pIdTimer != null)
                {
                    // Resets the timer to fire m_nTimeout seconds after the send, then repeat at
                    // that interval until the id arrives or the timer is disposed.
                    var freq = TimeSpan.FromSeconds(m_nTimeout);
                    m_pIdTimer.Change(freq, freq);
                }
            }
        }

        /// <summary>
        /// Connects the HDL.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="FrameWork.ConnectArgs" /> instance containing the event data.</param>
        public override void ConnectHdl(object sender, ConnectArgs e)
        {
            // Subscribers are told about the connect before the key changes, so anything they send
            // in the handler still uses the earlier key.
            CallConnect(sender, e);
            // The key comes from the table at the index given by the configured version, so client
            // and server must agree on that version.
            m_nCryptKey = glNCryptKeyArr[Settings.aVersion.GetNCryptIndex()];
        }

        /// <summary>
        /// Receives the identifier timeout HDL.
        /// </summary>
        public virtual void ReceiveIdTimeoutHdl(object sender)
        {
			// Runs on a thread-pool thread, not on the caller's thread, because it is a
			// System.Threading.Timer callback.
			OnReceiveIdTimeout();
        }
        public override void OnGroupDataReceived(CSocketsMessage rMsg)
        {
        }

        /// <summary>
        /// Messages the handler for the LogonClientConnection class.
        /// </summary>
        /// <param name="rMsg">The r MSG.</param>
        /// <returns>true if the message was handled, false otherwise.</returns>
        protected override bool HandleMessage(CSocketsMessage rMsg)
        {
            // After LogOff every incoming message is reported as handled and dropped, so derived
            // handlers never see it.
            if (m_bShutdown)
            {
                return true;
            }
            else if (base.HandleMessage(rMsg))
            {
                return true;
            }

            switch (rMsg.GetSType())
            {
                case (int)SocketsMessageType.YOU_HAVEID:
                    HandleYourIdMsg(rMsg);
                    return true;
                case (int)SocketsMessageType.PASSWORD_ERR:
                    OnInvalidPassword();
                    return true;
                case (int)SocketsMessageType.ALREADY_LOGGED_IN:
                    OnAlreadyLoggedOn();
                    return true;
                case (int)SocketsMessageType.ACCOUNT_LOCKOUT:
                    OnAccountLockout();
                    return true;
                case (int)SocketsMessageType.GUID_DISABLED:
                    OnGuidDisabled();
                    return true;
                default:
                    // False lets OnlineClientConnection pass the message on to its OnlineManager.
                    return false;
            }
        }

        /// <summary>
        /// Handles the your identifier MSG.
        /// </summary>
        /// <param name="rMsg">The r MSG.</param>
        public virtual void HandleYourIdMsg(CSocketsMessage rMsg)
        {
            // The id has arrived, so the timeout must stop repeating; the field is not cleared
            // here.
            if (m_pIdTimer != null)
            {
                m_pIdTimer.Dispose();
            }
            DataBuffer pBuf = rMsg.GetPDataBuf();
            // Layout read here: six 32-bit ints, where the first is the session id and the fourth
            // is the new crypt key; the others are skipped.
            pBuf.Rewind();
            m_nId = pBuf.ReadInt();
            pBuf.ReadInt();
            pBuf.ReadInt();
            // All later traffic uses the key the server sent, in place of the one chosen on
            // connect.
            m_nCryptKey = pBuf.ReadInt();
            pBuf.ReadInt();
            pBuf.ReadInt();
            m_bIdReceived = true;
            // YourIdData parses the same message again for the handlers, independently of the
            // reads above.
            YourIdData aYourIdData = new YourIdData(rMsg);
            IdReceived(aYourIdData);
            if (OnYourId != null)
            {
                OnYourId(this, new YourIdEventArgs());
            }
            // Clears the tick counter kept by the base connection so the idle count starts from
            // the sign-in.
            m_nTicks = 0;
        }

        /// <summary>
        /// Called when [invalid password].
        /// </summary>
        public virtual void OnInvalidPassword()
        {
            // Each failure handler below only forwards to the lobby manager; with none set the
            // failure is ignored here.
            if (m_pLobbyManager != null)
            {
                m_pLobbyManager.OnInvalidPassword();
            }
        }

        /// <summary>
        /// Called when [already logged on].
        /// </summary>
        public virtual void OnAlreadyLoggedOn()
        {
            if (m_pLobbyManager != null)
            {
                m_pLobbyManager.OnAlreadyLoggedOn();
            }
        }

        /// <summary>
        /// Called when [account lockout].
        /// </summary>
        public virtual void OnAccountLockout()
        {
            if (m_pLobbyManager != null)
            {
                m_pLobbyManager.OnAccountLockout();
            }
        }

        /// <summary>
        /// Called when [guid disabled].
        /// </summary>
        public virtual void OnGuidDisabled()
        {
            if (m_pLobbyManager != null)
            {
                m_pLobbyManager.OnGuidDisabled();
            }
        }

        /// <summary>
        /// Ids the received.
        /// </summary>
        /// <param name="aYourId">A your id.</param>
        public virtual void IdReceived(YourIdData aYourId)
        {
            // OnlineClientConnection overrides this and does not set m_bIdReceived, so there
            // HasIdReceived relies on HandleYourIdMsg.
            m_nId = aYourId.m_nId;
            m_bIdReceived = true;
            if (m_pLobbyManager != null)
            {
                m_pLobbyManager.IdReceived(aYourId);
            }
        }

        /// <summary>
        /// Called when [receive identifier timeout].
        /// </summary>
		public virtual void OnReceiveIdTimeout()
		{
			// will be handled by the derived classes
		}

        /// <summary>
        /// Sends the specified r MSG.
        /// </summary>
        /// <param name="_rMsg">The r MSG.</param>
        public override void Send(CSocketsMessage _rMsg)
        {
            // Messages sent while disconnected are dropped without an error.
            if (IsConnected)
            {
                // Before an id is assigned the sender set by the caller stays in place, which
                // keeps the 0 used by the logon message.
                if (m_nId != 0)
                {
                    _rMsg.SetIdSender(m_nId);
                }
                base.Send(_rMsg);
            }
        }

        /// <summary>
        /// Creates the identifier timer.
        /// </summary>
        /// <param name="nTimeout">The n timeout.</param>
        private void CreateIdTimer(int nTimeout)
        {
            m_nTimeout = nTimeout;
            // A timer of an earlier logon is stopped first, so only the latest logon can time out.
            m_pIdTimer?.Dispose();
            // The first callback comes nTimeout seconds after creation and then repeats at the
            // same interval.
            m_pIdTimer = new System.Threading.Timer(new System.Threading.TimerCallback(ReceiveIdTimeoutHdl), null,
                                                    TimeSpan.FromSeconds(nTimeout),
                                                    TimeSpan.FromSeconds(nTimeout));
        }

        /// <summary>
        /// Logs off.
        /// </summary>
        public virtual void LogOff()
        {
            // Set first so that replies arriving during logoff are dropped by HandleMessage.
            m_bShutdown = true;
            CSocketsMessage aMsg = CreateNewSocketMessage();
            aMsg.SetSType(SocketsMessageType.LOGOFF);
            aMsg.SetIdReceiver((int)ConnectId.SERVER);
            // Sends the session id explicitly; it is 0 if no id was ever received.
            aMsg.SetIdSender(m_nId);
            Send(aMsg);
            if (m_pIdTimer != null)
            {
                m_pIdTimer.Dispose();
                m_pIdTimer = null;
            }
        }

        /// <summary>
        /// Stops the identifier timer.
        /// </summary>
        public void StopIdTimer()
        {
            if (m_pIdTimer != null)
            {
                // Disposed, so the stopped timer reports no timeout later.
                m_pIdTimer.Dispose();
                m_pIdTimer = null;
            }
        }

        /// <summary>
        /// Sets the lobby manager.
        /// </summary>
        /// <param name="pLM">The p lm.</param>
        public void SetLobbyManager(LobbyManager pLM)
        {
            m_pLobbyManager = pLM;
        }

        /// <summary>
        /// Calls the connect.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="FrameWork.ConnectArgs" /> instance containing the event data.</param>
        public void CallConnect(object sender, ConnectArgs e)
        {
            // Reading the event with no subscribers gives null, hence the check.
            if (OnLobbyConnect != null)
            {
                OnLobbyConnect(sender, e);
            }
        }

        /// <summary>
        /// Determines whether [has identifier received].
        /// </summary>
        /// <returns><c>true</c> if [has identifier received]; otherwise, <c>false</c>.</returns>
        public bool HasIdReceived()
        {
            // Set only by HandleYourIdMsg or by this class's own IdReceived.
            return m_bIdReceived;
        }
    }
}
