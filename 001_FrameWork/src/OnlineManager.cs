using System;

namespace FrameWork
{
    /// <summary>
    /// Class OnlineManager.
    /// </summary>
    public abstract class OnlineManager
    {

        /// <summary>
        /// The m_p connection
        /// </summary>
        protected OnlineClientConnection m_pConnection;
        /// <summary>
        /// The m_n outstanding MSGS
        /// </summary>
        protected int m_nOutstandingMsgs;
        /// <summary>
        /// The m_n instances
        /// </summary>
        protected static int m_nInstances;
        /// <summary>
        /// The m_n guest identifier
        /// </summary>
        protected static int m_nGuestId;


        /// <summary>
        /// The m_p timer periodic
        /// </summary>
        protected System.Threading.Timer m_timerPeriodic;
        /// <summary>
        /// The m_p timer wait for maintenance
        /// </summary>
        protected System.Threading.Timer m_pTimerWaitForMaintenance;

        /// <summary>
        /// The m_n connect queries
        /// </summary>
        protected int m_nConnectQueries;
        /// <summary>
        /// The m_n reconnects
        /// </summary>
        protected int m_nReconnects;
        /// <summary>
        /// The m_n periodics since disconnect
        /// </summary>
        protected int m_nPeriodicsSinceDisconnect;
        /// <summary>
        /// The m_b id received
        /// </summary>
        protected bool m_bIdReceived;
        /// <summary>
        /// The m_b information received
        /// </summary>
        protected bool m_bInfoReceived;
        /// <summary>
        /// The m_b conn error
        /// </summary>
        protected bool m_bConnError;
        /// <summary>
        /// The m_b in reconnect
        /// </summary>
        protected bool m_bInReconnect;
        /// <summary>
        /// The m_b logged off
        /// </summary>
        protected bool m_bLoggedOff;
        /// <summary>
        /// The m_b in message receive HDL
        /// </summary>
        protected bool m_bInMessageReceiveHdl; // prevent re-entrancy in OnMessage
        /// <summary>
        /// The m_b stop waiting
        /// </summary>
        protected volatile bool m_bStopWaiting; // set when window is destroyed
        /// <summary>
        /// The m_b main thread
        /// </summary>
        protected volatile bool m_bMainThread;     // true when running in the main thread, else false
        /// <summary>
        /// The m_b in modal dialog
        /// </summary>
        protected bool m_bInModalDialog;   // while in modal dialog
        /// <summary>
        /// The m_b user logged off
        /// </summary>
        protected bool m_bUserLoggedOff;

        /// <summary>
        /// Creates the connection.
        /// </summary>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise</returns>
		public abstract bool CreateConnection();
        /// <summary>
        /// Shows the not available.
        /// </summary>
		public abstract void ShowNotAvailable();
		/// <summary>
		/// Helper function to check if messages are longer than defined !
		/// </summary>
		/// <param name="eType">Type of req/notification message</param>
		/// <returns></returns>
		public abstract Int32 GetNMaxMsgSize(Int32 eType);
		/// <summary>
		/// Milliseconds that WaitConnection waits for an id or an error.
		/// </summary>
		int N_WAIT_TIME = 10000;

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineManager"/> class.
        /// </summary>
        public OnlineManager()
        {
            m_nOutstandingMsgs = 0;
            m_nConnectQueries = 0;
            m_nReconnects = 0;
            m_bIdReceived = false;
            m_bInfoReceived = false;
            m_bConnError = false;
            m_bInReconnect = false;
            m_bLoggedOff = false;
            m_bInMessageReceiveHdl = false;
            m_bStopWaiting = false;
            m_bMainThread = true;
            m_nPeriodicsSinceDisconnect = 0;
            m_bInModalDialog = false;
            m_bUserLoggedOff = false;
        }

        // Destroy - called when the OnlineManager is destroyed
        /// <summary>
        /// Destroys this instance.
        /// </summary>
        public void Destroy()
        {
            // Destroy disposes the periodic and maintenance timers and logs off.
            m_bLoggedOff = true;
            if (m_pTimerWaitForMaintenance != null)
            {
                m_pTimerWaitForMaintenance.Dispose();
                m_pTimerWaitForMaintenance = null;
            }
            if (m_timerPeriodic != null)
            {
                m_timerPeriodic.Dispose();
                m_timerPeriodic = null;
            }
            if (m_pConnection != null)
            {
                // Attention: created by factory, will be deleted automatically
                m_pConnection.LogOff();       // io_server frees it by him
                m_pConnection = null;
            }
        }
        // Connection functions
        /// <summary>
        /// Creates this instance.
        /// </summary>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        public bool Create()
        {
            return CreateConnection();
        }
        /// <summary>
        /// Determines whether this instance is connected.
        /// </summary>
        /// <returns><c>true</c> if this instance is connected; otherwise, <c>false</c>.</returns>
        public bool IsConnected()
        {
            // Connected means an id arrived and the socket is still up; a live socket without an
            // id counts as not connected.
            return m_bIdReceived && m_pConnection != null && m_pConnection.IsConnected;
        }

        /// <summary>
        /// Sends the specified r MSG.
        /// </summary>
        /// <param name="rMsg">The r MSG.</param>
        public virtual void Send(CSocketsMessage rMsg)
        {
            // Throws if there is no connection; callers such as RequestInfo check IsConnected
            // first.
            m_pConnection.Send(rMsg);
        }
        /// <summary>
        /// Creates the new socket message.
        /// </summary>
        /// <param name="eType">Type of the e.</param>
        /// <param name="nIdSender">The n identifier sender.</param>
        /// <param name="nIdReceiver">The n identifier receiver.</param>
        /// <returns>CSocketsMessage.</returns>
        public virtual CSocketsMessage CreateNewSocketMessage(SocketsMessageType eType, int nIdSender, int nIdReceiver)
        {
            CSocketsMessage pMessage = null;
            if (m_pConnection != null)
            {
                pMessage = m_pConnection.CreateNewSocketMessage();
            }
            // Null when there is no connection or the connection yields no message.
            if (pMessage != null)
            {
                pMessage.SetSType(eType);
                pMessage.SetIdSender(nIdSender);
                pMessage.SetIdReceiver(nIdReceiver);
            }
            return pMessage;
        }
        /// <summary>
        /// Ids the received.
        /// </summary>
        /// <param name="rYourIdData">The r your identifier data.</param>
        public virtual void IdReceived(YourIdData rYourIdData)
        {
            m_bIdReceived = true;
            // A successful id resets the reconnect count used by PeriodicWorkHdl.
            m_nReconnects = 0;

            // The periodic timer is created once and rescheduled later, which also undoes the
            // 60-second slowdown set after long disconnects.
            if (m_timerPeriodic == null)
            {
                m_timerPeriodic = new System.Threading.Timer(
                    new System.Threading.TimerCallback(PeriodicWorkHdl), null,
                    TimeSpan.FromSeconds(10),
                    TimeSpan.FromSeconds(10));
            }
            else
            {
                m_timerPeriodic.Change(TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(10));
            }


            // An id means the server is back, so retries scheduled by the maintenance timer stop.
            if (m_pTimerWaitForMaintenance != null)
            {
                m_pTimerWaitForMaintenance.Dispose();
                m_pTimerWaitForMaintenance = null;
            }
        }

        /// <summary>
        /// Called when [receive identifier timeout].
        /// </summary>
        public void OnReceiveIdTimeout()
        {
            // Called on a timer thread via the connection's id timer.
            ShowNotAvailable();
        }

        /// <summary>
        /// Gets the n identifier.
        /// </summary>
        /// <returns>System.Int32.</returns>
        public int GetNId()
        {
            if (m_pConnection != null)
            {
                return m_pConnection.m_nId;
            }
            return 0;
        }

        /// <summary>
        /// Deletes the connection.
        /// </summary>
        public void DeleteConnection()
        {
            if (m_pConnection != null)
            {
                // Attention: created by factory, will be deleted automatically
                m_pConnection.LogOff();       // io_server frees it by him
                m_pConnection = null;
            }
            // Both flags are cleared so a new WaitConnection starts from a clean state.
            m_bIdReceived = false;
            m_bConnError = false;
        }

		/// <summary>
		/// Waits for connection (or closes after some time to abort)
		/// </summary>
		/// <returns><c>false</c> when connection timed out, <c>true</c> otherwise.</returns>
        public virtual bool WaitConnection()
        {
            bool bSuccess = true;
            // Failure callbacks can only reach this manager after this registration.
            m_pConnection.SetPOnlineManager(this);
            // Environment.TickCount wraps after about 24.9 days, and the deadline comparison
            // assumes it does not wrap during the wait.
            int nTimeout = Environment.TickCount + N_WAIT_TIME;

            // Polls every 10 ms until an id, a login error, NotifyClose, or the 10-second limit.
            while (!m_bIdReceived && !m_bConnError && !m_bStopWaiting && Environment.TickCount < nTimeout)
            {
                System.Threading.Thread.Sleep(10);
            }

            if (!m_bIdReceived)
            {
                // Any outcome without an id drops the connection, including a login error or
                // NotifyClose.
                DeleteConnection();
            }

            if (m_pConnection == null || !m_bIdReceived)
            {
                ShowNotAvailable();
                bSuccess = false;
            }
            return bSuccess;
        }
        /// <summary>
        /// Processes the message.
        /// </summary>
        /// <param name="rMsg">The r MSG.</param>
        /// <returns>true if the message is processed, false otherwise</returns>
        public virtual bool ProcessMessage(CSocketsMessage rMsg)
        {
            bool bProcessed = false;
            switch ((SocketsMessageType)rMsg.GetSType())
            {
                case SocketsMessageType.SERVERISALIVE:
                    HandleServerIsAliveMsg(rMsg);
                    bProcessed = true;
                    break;
                case SocketsMessageType.CHATMSG_SHOW:
                    HandleChatMessage(rMsg);
                    bProcessed = true;
                    break;
                case SocketsMessageType.ALERTMSG:
                    HandleAlertMessage(rMsg);
                    bProcessed = true;
                    break;
                case SocketsMessageType.FORCE_LOGOFF:
                    HandleForcedLogOff();
                    bProcessed = true;
                    break;
            }
            return bProcessed;
        }

        /// <summary>
        /// Requests the information.
        /// </summary>
        /// <param name="eType">Type of the e.</param>
        public void RequestInfo(SocketsMessageType eType)
        {
            if (IsConnected())
                Send(eType);
        }

        /// <summary>
        /// Shows the information.
        /// </summary>
        /// <param name="strInfo">The string information.</param>
        public void ShowInfo(string strInfo)
        {
        }
        /// <summary>
        /// Shows the error.
        /// </summary>
        /// <param name="strError">The string error.</param>
        private void ShowError(string strError)
        {
        }
        /// <summary>
        /// Sends the specified e type.
        /// </summary>
        /// <param name="eType">Type of the e.</param>
        public virtual void Send(SocketsMessageType eType)
        {
            // Sender 0 and receiver 1, the same addressing the logon message uses.
            CSocketsMessage pMessage = CreateNewSocketMessage(eType, (int)ConnectId.NONE, (int)ConnectId.SERVER);
            if (pMessage != null)
            {
                Send(pMessage);
            }
        }

        /// <summary>
        /// Reconnects the specified reconnects.
        /// </summary>
        /// <param name="o">The reconnects.</param>
        /// <returns>true if reconnected, false otherwise.</returns>
        public bool Reconnect(object o)
        {
            return false;
        }
        /// <summary>
        /// Unconnects this instance.
        /// </summary>
        /// <returns>true if unconnected, false otherwise</returns>
        public bool Unconnect()
        {
            if (m_timerPeriodic != null)
            {
                m_timerPeriodic.Dispose();
                m_timerPeriodic = null;
            }

            // log off
            if (m_pConnection != null)
            {
                // Attention: created by factory, will be deleted automatically
                m_pConnection.LogOff();       // io_server frees it by him
            }
            // DeleteConnection calls LogOff again while the reference is still set.
            DeleteConnection();
            return true;
        }
        /// <summary>
        /// Handles the forced log off.
        /// </summary>
        public void HandleForcedLogOff()
        {
            if (m_timerPeriodic != null)
            {
                m_timerPeriodic.Dispose();
                m_timerPeriodic = null;
            }

            // remove connection object
            DeleteConnection();

            // ShowInfo is empty in this class, so the message is shown only where it is
            // overridden.
            ShowInfo(Messages.Mess("M_SERVER_FORCED_LOGOFF"));
        }
        /// <summary>
        /// Handles the chat message.
        /// </summary>
        /// <param name="rMsg">The r MSG.</param>
        public void HandleChatMessage(CSocketsMessage rMsg)
        {
            CBChatStreamData aChatData = new CBChatStreamData(rMsg);
            // Empty chat text is ignored.
            if (aChatData.GetMsg().Length > 0)
            {
                ShowInfo(aChatData.GetMsg());
            }
        }
        /// <summary>
        /// Handles the alert message.
        /// </summary>
        /// <param name="rMsg">The r MSG.</param>
        public void HandleAlertMessage(CSocketsMessage rMsg)
        {
        }
        /// <summary>
        /// Handles the server is alive message.
        /// </summary>
        /// <param name="rMsg">The r MSG.</param>
        public void HandleServerIsAliveMsg(CSocketsMessage rMsg)
        {
            // Any alive reply from the server resets the count of unanswered queries.
            m_nConnectQueries = 0;
        }

        /// <summary>
        /// Periodics the work HDL.
        /// </summary>
        /// <param name="o">The c.</param>
        public void PeriodicWorkHdl(object o)
        {
            // Runs every 10 seconds on a thread-pool thread; once the user has logged off it does
            // nothing.
            if (m_bUserLoggedOff)
                return;

            if (!IsConnected())
                m_nPeriodicsSinceDisconnect++;
            else
                m_nPeriodicsSinceDisconnect = 0;

            if (m_pConnection != null)
            {
                int nMaxSilentSeconds = GetMaxServerSilentSeconds();
                // After 60 silent seconds by default, each tick sends one alive query and counts
                // it.
                if (m_pConnection.IsIdleForNSecs(nMaxSilentSeconds))
                {
                    Send(SocketsMessageType.QUERY_SERVERALIVE);
                    m_nConnectQueries++;
                }
                else
                {
                    m_nConnectQueries = 0;
                }
            }

            // Three unanswered queries in a row, or no connection at all, starts a reconnect
            // attempt, limited to 30 counted attempts.
            if (m_pConnection == null || m_nConnectQueries > 2)
            {
                if (m_nReconnects < 30 && Reconnect(null))
                {
                    OnReconnect();
                }
            }

            // after more than 5 periodics without connection, recreate the connection
            if (m_nPeriodicsSinceDisconnect > 5)
            {
                // Six disconnected ticks, about 60 seconds, slow the timer to 60 seconds and
                // rebuild the connection; IdReceived later restores 10 seconds.
                m_timerPeriodic.Change(TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(60));

                DeleteConnection();
                CreateConnection();
            }
        }

        /// <summary>
        /// Waits for maintenance HDL.
        /// </summary>
        /// <param name="o">The c.</param>
        public void WaitForMaintenanceHdl(object o)
        {
            DeleteConnection();
            CreateConnection();

            // Keeps retrying every 30 seconds until a connection with an id exists.
            if (!IsConnected())
            {
                CreateMaintenanceTimer();
            }
        }
        /// <summary>
        /// Creates the maintenance timer.
        /// </summary>
        public void CreateMaintenanceTimer()
        {
            // Only one maintenance timer exists at a time; an older one is disposed first.
            if (m_pTimerWaitForMaintenance != null)
            {
                m_pTimerWaitForMaintenance.Dispose();
                m_pTimerWaitForMaintenance = null;
            }

            m_pTimerWaitForMaintenance = new System.Threading.Timer(
                    new System.Threading.TimerCallback(WaitForMaintenanceHdl), null,
                    TimeSpan.FromSeconds(30),
                    TimeSpan.FromSeconds(30));
        }
        /// <summary>
        /// Gets the maximum server silent seconds.
        /// </summary>
        /// <returns>System.Int32.</returns>
        public virtual int GetMaxServerSilentSeconds()
        {
            return 60;
        }

        /// <summary>
        /// Informations the HDL.
        /// </summary>
        /// <param name="pMsg">The p MSG.</param>
        public void InfoHdl(string pMsg)
        {
        }

        /// <summary>
        /// Errors the HDL.
        /// </summary>
        /// <param name="pMsg">The p MSG.</param>
        public void ErrorHdl(string pMsg)
        {
        }

        /// <summary>
        /// Called when [disconnect].
        /// </summary>
        private void OnDisconnect()
        {
        }
        /// <summary>
        /// Called when [reconnect].
        /// </summary>
        private void OnReconnect()
        {
        }

        /// <summary>
        /// Notifies the close.
        /// </summary>
        public void NotifyClose()
        {
            // Stops WaitConnection at its next 10 ms poll.
            m_bStopWaiting = true;
        }

        /// <summary>
        /// Called when [invalid password].
        /// </summary>
        public void OnInvalidPassword()
        {
            // Each login failure below sets the error flag, which ends WaitConnection without an
            // id.
            m_bConnError = true;
        }

        /// <summary>
        /// Called when [already logged on].
        /// </summary>
        public void OnAlreadyLoggedOn()
        {
            m_bConnError = true;
        }

        /// <summary>
        /// Called when [account lockout].
        /// </summary>
        public void OnAccountLockout()
        {
            m_bConnError = true;
        }

        /// <summary>
        /// Called when [guid disabled].
        /// </summary>
        public void OnGuidDisabled()
        {
            m_bConnError = true;
        }

        /// <summary>
        /// Called when [connect error].
        /// </summary>
        public void OnConnectError()
        {
            m_bConnError = true;
        }

        /// <summary>
        /// Sets the b main thread.
        /// </summary>
        /// <param name="b">if set to <c>true</c> [b].</param>
		public void SetBMainThread(bool b)
		{
			m_bMainThread = b;
		}

		/// <summary>
		/// Sets the information received.
		/// </summary>
		/// <param name="b">if set to <c>true</c> [b].</param>
		protected void SetInfoReceived(bool b)
		{
			m_bInfoReceived = b;
		}

        /// <summary>
        /// Gets the information received.
        /// </summary>
        /// <returns><c>true</c> if [get information received]; otherwise, <c>false</c>.</returns>
		protected bool GetInfoReceived()
		{
			return m_bInfoReceived;
		}
	}
}
