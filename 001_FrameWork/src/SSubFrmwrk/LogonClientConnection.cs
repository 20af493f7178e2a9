/*
 * Runs the client side of a logon on top of ClientSideConnection. DoLogon starts a 15 second ID
 * timer and sends LogonData from sender NONE to SERVER. ConnectHdl switches the crypt key on
 * connect. HandleMessage takes a YOURID reply (stores the id and key, stops the timer, notifies
 * the listener and OnYourId) or a refusal (notifies the listener and shuts down). Send stamps the
 * assigned id onto messages still marked NONE. LogOff marks the shutdown, sends LOGOFF and
 * disposes the timer. With no listener set, every outcome passes silently.
 */
using System;
using System.Threading;

using System.Net.Sockets; 
using System.Diagnostics;


namespace FrameWork.SSubFrmwrk{
    public class LogonCnnException : Exception
    {
        public LogonCnnException()
        {
        }

        public LogonCnnException(String _strMsg)
            : base(_strMsg)
        {
        }
    }

    public class YourIdEventArgs : EventArgs
    {
        public YourIdEventArgs()
        {
        }
    }

    public class LogonClientConnection : ClientSideConnection
    {

        /// <summary>
        /// Static, so one version-code source serves every instance. While it is null,
        /// GetPVersionCode falls back to a fixed code.
        /// </summary>
        static IVersionCodeSource g_vcSrc = null;
        public static IVersionCodeSource VersionCodeSource
        {
            get { return g_vcSrc; }
            set { g_vcSrc = value; }
        }

        private const string TAG = "LogonClientConnection";

        public delegate void LobbyConnectEventHandler(object sender, ConnectArgs e);
        public event ConnectEventHandler OnLobbyConnect;


        public event YourIdEventHandler OnYourId;

        protected string m_strPassword = "";

        public int m_nLoginMode { get; set; }

        protected ILogonListener m_logonLstnr = null;

        // timout for waiting your id
        protected Timer m_pIdTimer;
        private int m_nTimeout;

        private bool m_bShutdown = false;
        /// <summary>
        /// Set only when an ID arrives and never reset in this class, so HasIdReceived stays true
        /// after LogOff.
        /// </summary>
        private bool m_bIdReceived = false;

        // construtor
        public LogonClientConnection(AuthenticationData rAD, NetAddress rAddr, int nTimeout)
            : base(rAD.UID, rAddr)
        {

            m_strPassword = rAD.PWD;
            m_nLoginMode = rAD.m_nMode;
            m_strName = rAD.UID;

            m_netAddr = rAddr;
            // A starting key only. ConnectHdl replaces it with a table entry, and a YOURID message
            // replaces it again with the value the server sends.
            m_nCryptKey = 3850448929L;                     // init with the secret key

        }

        // constructor for derivations
        public LogonClientConnection() { }

        public virtual VersionCode GetPVersionCode()
        {
            if (g_vcSrc != null)
            {
                return g_vcSrc.GetVersionCode();
            }
            else
            {
                return new VersionCode(1230, 1, 0, 0, 70);
            }
        }

        // perform logon
        public void DoLogon(AuthenticationData rAD)
        {
            // The timer exists before the request goes out, so a quick YOURID reply finds it and
            // disposes it. Until then it fires every 15 seconds and reports OnIdTimeout each time.
            CreateIdTimer(15);

            m_strName = rAD.UID;
            m_strPassword = rAD.PWD;
            m_nLoginMode = rAD.m_nMode;

            LogonData logonData = new LogonData(m_strName, m_strPassword, m_nLoginMode);
            logonData.m_aVersionCode = GetPVersionCode();
            logonData.FillCheckSum();

            CSocketsMessage logonSMSG = CreateNewSocketMessage();

            // If no message can be created nothing is sent, but the ID timer still runs and will
            // report a timeout.
            if (logonSMSG != null)
            {
                logonData.GetSocketsMessage(logonSMSG);
                logonSMSG.SetIdReceiver((int)ConnectId.SERVER);    // set to receiver ID to server ID 1
                logonSMSG.SetIdSender((int)ConnectId.NONE);        // current ID = NONE = 0
                Send(logonSMSG);
            }

            // Re-arms the timer with the same due time and period it was created with.
            m_pIdTimer.Change(TimeSpan.FromSeconds(m_nTimeout), TimeSpan.FromSeconds(m_nTimeout));
        }

        //----------------handlers----------------

        /** Handle connection. */
        public override void ConnectHdl(object sender, ConnectArgs e)
        {
            // first forward event so the GUI reacts on the connection 

            FireConnect(sender, e);

            // Client version 12.0.0(100) modifications for new encryption method 
            VersionCode vc = new VersionCode(100, 12, 0, 0, 70);
            // The index comes from a fixed version code, not from GetPVersionCode, so it is the
            // same whatever source is set.
            m_nCryptKey = glNCryptKeyArr[vc.GetNCryptIndex()];
        }

        protected void FireConnect(object sender, ConnectArgs e)
        {
            if (OnLobbyConnect != null)
            {
                OnLobbyConnect(sender, e);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread of the timer, not on the thread that handles messages.
        /// </summary>
        public virtual void ReceiveIdTimeoutHdl(Object sender)
        {
            OnReceiveIdTimeout();
        }

        public override void OnGroupDataReceived(CSocketsMessage rMsg)
        {

        }

        protected override bool HandleMessage(CSocketsMessage rMsg)
        {
            // Once shut down, every message counts as handled, so nothing reaches the base class
            // or the listener.
            if (m_bShutdown)
            {
                return true;   // stop processing when we are shutdown
            }

            // The base class gets the message first; only messages it does not take are checked
            // for logon replies.
            if (base.HandleMessage(rMsg))
            {
                return true;   // is client connection
            }
            else
            {
                switch ((SocketsMessageType)rMsg.GetSType())
                {
                    case SocketsMessageType.YOURID:
                        HandleYourIdMsg(rMsg);
                        // Returns without setting m_bShutdown, unlike the refusal cases below.
                        return true;
                    case SocketsMessageType.INVALIDPASSWORD:
                        HandleInvalidPassword();
                        break;
                    case SocketsMessageType.ALREADYLOGGEDON:
                        HandleAlreadyLoggedOn();
                        break;
                    case SocketsMessageType.ACCOUNTLOCKOUT:
                        HandleAccountLockout();
                        break;
                    case SocketsMessageType.GUIDDISABLED:
                        HandleGuidDisabled();
                        break;
                    default:
                        // Unknown types return false so the caller can still handle them.
                        return false;
                }
                // A refusal ends the logon: the link the server closes after it is no error.
                m_bShutdown = true;
                return true;
            }
        }

        public virtual void HandleYourIdMsg(CSocketsMessage rMsg)
        {
            if (m_pIdTimer != null)
            {
                m_pIdTimer.Dispose();
            }

            // The reply holds six ints in a fixed order: the first is the id and the fourth the
            // new crypt key. The other four are read only to step past them.
            DataBuffer pData = rMsg.GetPDataBuf();
            pData.Rewind();
            m_nId = pData.ReadInt();
            pData.ReadInt();
            pData.ReadInt();
            m_nCryptKey = pData.ReadInt();
            pData.ReadInt();
            pData.ReadInt();

            m_bIdReceived = true;

            YourIdData yourIdData = new YourIdData(rMsg);
            // IdReceived sets m_nId again from YourIdData built on the same message and tells the
            // listener; the OnYourId event fires after that.
            IdReceived(yourIdData);

            if (OnYourId != null)
            {
                Console.Write("Calling onYourId");
                OnYourId(this, new YourIdEventArgs());
            }

            m_nTicks = 0;
        }

        public virtual void HandleInvalidPassword()
        {
            if (m_logonLstnr != null)
            {
                m_logonLstnr.OnInvalidPassword(this);
            }
        }

        public virtual void HandleAlreadyLoggedOn()
        {
            if (m_logonLstnr != null)
            {
                m_logonLstnr.OnAlreadyLoggedOn(this);
            }
        }

        public virtual void HandleAccountLockout()
        {
            if (m_logonLstnr != null)
            {
                m_logonLstnr.OnAccountLockout(this);
            }
        }

        public virtual void HandleGuidDisabled()
        {
            if (m_logonLstnr != null)
            {
                m_logonLstnr.OnGuidDisabled(this);
            }
        }

        /// <summary>
        /// With no listener set, the id is still stored but nobody is notified; the same holds for
        /// the Handle methods above.
        /// </summary>
        public virtual void IdReceived(YourIdData aYourId)
        {
            m_nId = aYourId.m_nId;

            m_bIdReceived = true;

            if (m_logonLstnr != null)
            {
                m_logonLstnr.IdReceived(this, aYourId);
            }
        }

        public virtual void OnReceiveIdTimeout()
        {
            if (m_logonLstnr != null)
            {
                m_logonLstnr.OnIdTimeout(this);
            }
        }

        protected override void OnConnectError(Object _sender, SocketError _err)
        {
            Logger.Debug(TAG, "TryReconnect");

            // Errors after LogOff or a refusal are not reported, since both set m_bShutdown.
            if (m_logonLstnr != null && !m_bShutdown)
            {
                m_logonLstnr.OnUnreachable(this);
            }
        }

        public override void Send(CSocketsMessage _rMsg)
        {
            // Only a message still marked as sent by NONE gets the own id. After YOURID gives id
            // 42, a message built with sender 0 leaves as 42, while a message with its own sender
            // keeps it.
            if (m_nId != 0 && _rMsg.GetIdSender() == (int)ConnectId.NONE)
            {
                _rMsg.SetIdSender(m_nId);
            }

            base.Send(_rMsg);
        }

        private void CreateIdTimer(int nTimeout)
        {
            m_nTimeout = nTimeout;
            // A timer of an earlier logon is stopped first, so only the latest logon can time out.
            m_pIdTimer?.Dispose();
            m_pIdTimer = new Timer(ReceiveIdTimeoutHdl, null, TimeSpan.FromSeconds(nTimeout),TimeSpan.FromSeconds(nTimeout));
        }

        public void LogOff()
        {
            // Set first, so replies and connect errors that follow the logoff are ignored by
            // HandleMessage and OnConnectError.
            m_bShutdown = true;

            CSocketsMessage logoffMsg = CreateNewSocketMessage();

            // The LOGOFF goes out even when no ID has arrived, with sender m_nId, which is then 0.
            logoffMsg.SetSType(SocketsMessageType.LOGOFF);
            logoffMsg.SetIdReceiver((int)ConnectId.SERVER);                 // ID 1 is server
            logoffMsg.SetIdSender(m_nId);                                   // set my ID
            Send(logoffMsg);

            if (m_pIdTimer != null)
            {
                m_pIdTimer.Dispose();            // shutdown timer for ID .
                m_pIdTimer = null;
            }
        }

        /// <summary>
        /// Disposes the timer, so it reports no timeout later.
        /// </summary>
        public void StopIdTimer()
        {
            m_pIdTimer?.Dispose();
            m_pIdTimer = null;
        }

        /// <summary>
        /// Replaces any earlier listener; passing null silences all logon outcomes.
        /// </summary>
        public void SetLogonListener(ILogonListener _lstnr)
        {
            m_logonLstnr = _lstnr;
        }

        public Boolean HasIdReceived()
        {
            return m_bIdReceived;
        }

    }
}
