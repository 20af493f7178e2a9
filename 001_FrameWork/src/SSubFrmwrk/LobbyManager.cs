/*
 * Runs a client's session with a lobby server: it opens a LobbyClientConnection, logs on, and
 * reacts to the logon outcomes the connection reports through the ILogonListener callbacks.
 * Callbacks and incoming messages can arrive on other threads, so they are posted to the
 * SynchronizationContext captured at construction. OnProcessMessage queues each message and
 * DoPostMessage drains the queue through OnPostProcessMessage, which first lets LobbyManagerInvoke
 * complete pending async calls and then dispatches by message type. Once connected, a periodic
 * timer pings the server when the link is idle and reconnects when too many pings go unanswered.
 * An unreachable report after logon schedules a delayed reconnect with a limited number of
 * retries, and m_bShutdown, set by LogOut, stops processing and reconnection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;

namespace FrameWork.SSubFrmwrk
{
    public class LobbyManager : ILogonListener
    {
        const String TAG = "LobbyManager";

        /// <summary>
        /// PeriodicWorkHdl reconnects when m_nConnectQueries exceeds m_nConnectQueriesAnswered by
        /// more than this, that is, with four or more unanswered pings.
        /// </summary>
        private const int MAX_LOST_QUERIES = 3;
        /// <summary>
        /// Starting latency estimate in milliseconds; HandleServerIsAliveMsg averages each measured
        /// round trip into it.
        /// </summary>
        private const int DEFAULT_PING = 1000;

        /// <summary>
        /// Number of delayed reconnects TryReconnect may schedule before it gives up; _OnConnected
        /// restores it after every successful connect.
        /// </summary>
        private const int RECONNECT_TRIES = 3;
        /// <summary>
        /// Delay in milliseconds before the one-shot reconnect timer calls PostAutoReconnect.
        /// </summary>
        private const int RECONNECT_TIMEOUT = 5000;


        /// <summary>
        /// idle seconds until we ping the server to test connection
        /// </summary>
        private const int IDLE_TO_PING = 30;


        /// <summary>
        /// Interval of the live timer, so idle checks and lost-ping checks run about every 10
        /// seconds.
        /// </summary>
        private const int PERIOD_SECS = 10;

        /// <summary>
        /// Target used by Connect; assigning ServerAddress before Connect replaces it.
        /// </summary>
        protected NetAddress m_addrServer = new NetAddress("lobby-server.example", 4502);
        private const String ElrarelServer = "lobby-server.example";

        protected int m_lastPingTime = DEFAULT_PING;  // in 1/(1000)

        protected bool bAccountExpiresSoon = false;
        protected bool bAccountIsExpired = false;
        protected bool bRequestSubscriptions = false;
        /// <summary>
        /// Set by _IdReceived. OnUnreachable uses it to choose between reporting the server as
        /// unreachable (never logged on) and trying to reconnect (session dropped).
        /// </summary>
        protected bool m_bIdReceived = false;

        /// <summary>
        /// OnChangePasswordDiaClosed reads this to tell a password change apart from accepting a
        /// new account; nothing in this class sets it.
        /// </summary>
        protected bool m_bInChange = false;

        /// <summary>
        /// Tick count taken when PingClient last sent a CLIENTPING.
        /// </summary>
        protected int m_nClientPingTickCount;

        protected bool m_bInEditNewAccountDia = false;  // NOLONGER USED

        /// <summary>
        /// True if this instance is waiting for shutdown after a connection lost.
        /// </summary>
        protected bool m_bShutdown = false;

        /// <summary>
        /// Remaining delayed reconnect attempts. TryReconnect decrements it and _OnConnected resets
        /// it to RECONNECT_TRIES.
        /// </summary>
        private int m_cntReconnectRetries = RECONNECT_TRIES;

        ///<summary>
        ///ctx
        ///</summary>
        protected System.Threading.SynchronizationContext m_ctx;

        /// <summary>
        /// Profile and event broadcast thingy
        /// </summary>
        protected ILobbyEvents m_events;

        /// <summary>
        /// Async call relating thingy..
        /// </summary>
        protected LobbyManagerInvoke m_invoker;
        protected PlayerItem m_localPlayer = null;

        /// <summary>
        /// true, if this client is logged in as a guest.
        /// </summary>
        protected bool m_bIsGuest = false;
        /// <summary>
        /// Ping bookkeeping: PingServer raises the query count and HandleServerIsAliveMsg raises
        /// the answered count, so their difference is the number of lost pings. Reconnect sets both
        /// back to zero.
        /// </summary>
        protected int m_nConnectQueries = 0, m_nConnectQueriesAnswered = 0;
        /// <summary>
        /// Tick count when the last QUERY_SERVERALIVE was sent. It is set to -1 once a reply
        /// arrives, so a second reply does not change the latency estimate again.
        /// </summary>
        protected int m_nPingTickCount;
        /// <summary>
        /// Receives the minutes-from-UTC value sent with the id data.
        /// </summary>
        protected int m_nServerTimeUTC;
        protected LobbyClientConnection m_pConnection = null;
        protected LobbyManagerAlertListener m_alertListener;
        /// <summary>
        /// Periodic live timer created in _OnConnected and disposed by Disconnect.
        /// </summary>
        protected System.Threading.Timer m_timer = null;
        /// <summary>
        /// One-shot timer for a delayed reconnect. While it is non-null, TryReconnect schedules
        /// nothing new and PeriodicWorkHdl does not reconnect.
        /// </summary>
        protected System.Threading.Timer m_timerOnErrorReconnector = null;


        protected AuthenticationData m_pAuthenticationData = new AuthenticationData("TestUser", "<PASSWORD>", "");

        /// <summary>
        /// Messages waiting to be handled on the context thread. PostMessage and DoPostMessage both
        /// lock this instance before touching the queue.
        /// </summary>
        private readonly System.Collections.Generic.Queue<CSocketsMessage> m_queMessages =
            new System.Collections.Generic.Queue<CSocketsMessage>();

        #region EVENTS AND DELEGATES
        public delegate void InAppPurchaseListReplyReceived(System.Collections.Generic.List<SubscriptionItem> vecIds);
        public event InAppPurchaseListReplyReceived m_hdlInAppPurchaseList;

        public delegate void InAppPurchaseReplyReceived(InAppPurchaseDataReply aData);
        public event InAppPurchaseReplyReceived m_hdlInAppPurchase;

        /// <summary>
        /// Tick count recorded when OnConnected starts the logon.
        /// </summary>
        protected int nLoginTickCount = 0;

        public event LobbyEventHandler OnAccountExpired;
        public event LobbyEventHandler OnAccountExpiresSoon;
        public event NewAccountResponseHandler OnNewAccountResponse;
        public event EventHandler OnLostConnect;
        public event EventHandler OnReconnect;

        #endregion

        #region Constructor
        /// <summary>
        /// Captures SynchronizationContext.Current, so it has to run on the thread that should
        /// handle callbacks. If that thread has no context, m_ctx stays null until SyncContext is
        /// assigned.
        /// </summary>
        public LobbyManager(LobbyManagerAlertListener _alertListener, AuthenticationData pAuthenticationData)
        {
            m_alertListener = _alertListener;
            m_localPlayer = CreateLocalPlayerItem(pAuthenticationData);
            m_pAuthenticationData = pAuthenticationData;
            m_ctx = SynchronizationContext.Current;
            m_invoker = new LobbyManagerInvoke(this);
            // Replaces the player built two lines above with a fresh LocalPlayerItem; Logon sets
            // the authentication data on the local player again.
            CreateLocalPlayer();
        }
        #endregion

        #region Properties
        public bool AccountExpired
        {
            get { return bAccountIsExpired; }
        }
        public bool AccountExpiresSoon
        {
            get { return bAccountExpiresSoon; }
        }

        public AuthenticationData AuthenticationData
        {
            get { return m_pAuthenticationData; }
        }
        /// <summary>
        /// Lag or latency is a term that is often used to describe problems due to a delay in receiving data (most apparent in online games). 
        /// A certain amount of network lag is inevitable due to the time it takes signals to travel from one point to another. Client-side 
        /// lag (also known as latency) refers to how long it takes your computer to receive information, most commonly measured with Ping. 
        /// When the client software polls the server to obtain a response, the Ping time is the time between the query and the response.
        /// </summary>
        public int EstimatedLatency
        {
            get { return m_lastPingTime; }
        }

        /// <summary>
        /// Easy access to client id, this information is critical for sending messages to
        /// other clients.
        /// </summary>
        public int IdMe
        {
            get { return LocalPlayer.Id; }
        }


        public PlayerItem LocalPlayer
        {
            get
            {
                return m_localPlayer;
            }
            set
            {
                m_localPlayer = value;
            }
        }

        /// <summary>
        /// Get ServerAddress string host and port.
        /// </summary>
        public NetAddress ServerAddress { get { return m_addrServer; } set { m_addrServer = value; } }


        public System.Threading.SynchronizationContext SyncContext
        {
            get { return m_ctx; }
            set { m_ctx = value; }
        }

        /// <summary>
        /// Easy access to client UID. 
        /// null means undefined!
        /// </summary>
        public string UID
        {
            get { return m_localPlayer.UID; }
        }
        #endregion

        #region LOGONLISTENER
        /// <summary>
        /// Main message of welcome, when id is received, connection is ready.
        /// Keep server up to date of new client.
        /// 
        /// !!! THIS IS THE INITIAL STATE OF A CLIENT! THIS IS NOW THE CONSOLIDATED STATE!
        /// </summary>
        public void IdReceived(LogonClientConnection _cnn, YourIdData rYourIdData)
        {

            // Logon callbacks come from the connection, so each one posts its work to the context
            // thread before it touches any state. _IdReceived is virtual, so subclasses can extend
            // it.
            SyncContext.Post((object _) => { _IdReceived(_cnn, rYourIdData); }, null);

          

        }
        public void OnInvalidPassword(LogonClientConnection _cnn)
        {

            // An invalid password passes pop count 2 to HandleForcedLogOff, while the other
            // refusals below pass 1; the count goes on to m_events.OnForceLogoff.
            SyncContext.Post((object _) =>
            {
                //force logoff and, notification
                HandleForcedLogOff(2);
                // notification
                m_events.OnInvalidPassword(this);

            }, null);
        }
        public void OnAlreadyLoggedOn(LogonClientConnection _cnn)
        {

            SyncContext.Post((object _) =>
            {
                HandleForcedLogOff(1);
                // notification
                m_events.OnAlreadyLoggedOn(this);

            }, null);
        }
        public void OnAccountLockout(LogonClientConnection _cnn)
        {

            SyncContext.Post((object _) =>
            {
                HandleForcedLogOff(1);
                // notification
                m_events.OnAccountLockout(this);

            }, null);
        }

        public void OnGuidDisabled(LogonClientConnection _cnn)
        {

            SyncContext.Post((object _) =>
            {
                HandleForcedLogOff(1);
                // notification
                m_events.OnGuidDisabled(this);

            }, null);
        }

        /// <summary>
        /// Id timeout means, no id was transmitted within the first few seconds of connection
        /// </summary>
        public void OnIdTimeout(LogonClientConnection _cnn)
        {


            SyncContext.Post((object _) =>
            {
                //logout anyway
                HandleForcedLogOff(1);
                // notification
                m_events.OnReceiveIdTimeout(this);

            }, null);

        }

        public void OnUnreachable(LogonClientConnection _cnn)
        {
            // m_bShutdown is checked before posting but not again inside the posted work.
            if (!m_bShutdown)
            {
                SyncContext.Post((object _) =>
                {

                    // Without an id the server was never reached, so only a notification is
                    // raised. After logon, the report is treated as a dropped link and a reconnect
                    // is attempted.
                    if (!m_bIdReceived)
                    {
                        // notification
                        m_events.OnUnreachable(this);
                    }
                    else
                    {
                        TryReconnect();
                    }
                }, null);
            
            }
        }

        private void TryReconnect()
        {
            Logger.Debug(TAG, "TryReconnect");
            // At most one delayed reconnect is pending at a time. If retries are used up or a
            // timer is already pending, the else branch disposes the pending timer instead.
            // Example: with 3 retries, three failures each schedule a reconnect 5 s later, and the
            // fourth call finds 0 and schedules nothing.
            if (m_cntReconnectRetries > 0 && m_timerOnErrorReconnector == null)
            {
                m_cntReconnectRetries--;
                m_timerOnErrorReconnector = new Timer(PostAutoReconnect, null, TimeSpan.FromMilliseconds(RECONNECT_TIMEOUT), Timeout.InfiniteTimeSpan);
            }
            else
            {
                DisposeAutoReconnectTimer();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread because it is a Timer callback, so it moves to the context
        /// thread before touching any state.
        /// </summary>
        private void PostAutoReconnect(Object _state)
        {
            // Firing again on POSTed thread...
            Logger.Debug(TAG, "Reconnector Timer");
            SyncContext.Post((object _) =>
            {
                // The field is cleared first, so a TryReconnect raised by the coming attempt can
                // schedule a new timer.
                DisposeAutoReconnectTimer();

                // No reconnect happens if LogOut ran in the meantime or the connection is up
                // again.
                if (!m_bShutdown && !m_pConnection.IsConnected)
                {
                    Logger.Debug(TAG, "Reconnect @ PostAutoReconnect");
                    Reconnect();
                }
            }, _state);
        }
        #endregion

        /// <summary>
        /// Marks the session as logged on, stores the UTC offset and puts the id the server
        /// assigned on the local player, then notifies m_events. IdReceived routes it to the
        /// context thread.
        /// </summary>
        public virtual void _IdReceived(LogonClientConnection _cnn, YourIdData _rYourIdData)
        {

            m_bIdReceived = true;
            m_nServerTimeUTC = _rYourIdData.m_nMinutesFromUTC;

            m_localPlayer.Id = _rYourIdData.m_nId;

            m_events.OnIdReceived(this, _rYourIdData);

        }

        /// <summary>
        /// Waits for the next ALERT message without sending a request. The filter accepts every
        /// ALERT, so the first ALERT after this call completes the wait with its text and is not
        /// dispatched by type.
        /// </summary>
        public System.IAsyncResult BeginWaitForPWDReset(System.AsyncCallback _cb, object _ctx = null)
        {
            return m_invoker.BeginWaitFor<int, string>(SocketsMessageType.ALERT, 0,
                (_msg, _imm) =>
                {
                    // This is not that kind of alerts, this is kind of response.
                    return true;
                }, (_msg, _imm) =>
                {
                    // This is not that kind of alerts, this is kind of response.
                    return new AlertMessage(_msg).Message;
                },
            _cb, _ctx);
        }


        public virtual bool CanLogOut()
        {
            return true;
        }

        public virtual void CheckIdleStatus()
        {
        }
        /// <summary>
        /// Builds a new connection on every call. The logon listener and the OnConnected handler
        /// are attached before Create starts the connection.
        /// </summary>
        public virtual void Connect()
        {
            m_pConnection = new LobbyClientConnection(m_pAuthenticationData, 1, m_addrServer, 15);
            m_pConnection.SetLogonListener(this);
            m_pConnection.OnLobbyConnect += new ConnectEventHandler(OnConnected);


            m_pConnection.SetCodeKey(109839178);
            m_pConnection.Create();
        }

        public virtual void CreateLocalPlayer()
        {
            m_localPlayer = new LocalPlayerItem();
        }

        public virtual PlayerItem CreateLocalPlayerItem(AuthenticationData rAD)
        {
            LocalPlayerItem rpLPlayer = new LocalPlayerItem();
            rpLPlayer.SetAuthenticationData(rAD);
            return rpLPlayer;
        }

        /// <summary>
        /// Works without a connection. It stops the live timer but leaves any pending reconnect
        /// timer in place.
        /// </summary>
        public void Disconnect()
        {
            m_pConnection?.Disconnect();
            m_pConnection = null;
            DisposeTimer();
        }

        /// <summary>
        /// Drains the whole queue while holding the lock, so messages are handled in arrival order
        /// and PostMessage waits while handlers run. Later posted drains may find the queue already
        /// empty.
        /// </summary>
        public void DoPostMessage()
        {
            if (m_bShutdown) return;

            lock (this)
            {
                if (m_queMessages.Count != 0)
                {
                    do
                    {
                        CSocketsMessage i = m_queMessages.Dequeue();

                        int t0 = System.Environment.TickCount;
                        OnPostProcessMessage(i);
                        int d = System.Environment.TickCount - t0;


                    } while (m_queMessages.Count != 0);
                }
            }

        }

        public string EndWaitForPWDReset(System.IAsyncResult _ar)
        {
            return m_invoker.EndInvoke<string>(_ar);
        }

        public LocalPlayerItem GetLocalPlayerItem()
        {
            return m_localPlayer as LocalPlayerItem;
        }


        public LogonClientConnection GetLogonClientConnection()
        {
            return m_pConnection;
        }
        /// <summary>
        /// Returns 0 when there is no connection. This id is used as the sender in outgoing
        /// messages.
        /// </summary>
        public int GetNId()
        {
            if (m_pConnection != null)
            {
                return m_pConnection.m_nId;
            }
            return 0;
        }

        public virtual void HandleReconnectMsg(CSocketsMessage _rMsg)
        {
            LogIntoChat("Reconnect received");
        }

        public bool HasIdReceived
        {
            get { return m_bIdReceived; }
        }
        public bool IsConnected
        {
            get { return m_pConnection != null && m_pConnection.IsConnected; }
        }


        public virtual bool IsGuest()
        {
            return m_bIsGuest;
        }

        public virtual void LogIntoChat(String _strSender)
        {
            // Redirection to chatmanager...
            Logger.Debug(TAG, "ChatMsg:" + _strSender);
        }

        public virtual void LogIntoChat(String _strSender, String _strText)
        {
            // Redirection to chatmanager...
            Logger.Debug(TAG, "ChatMsg:" + _strSender + " " + _strText);
        }

        /// <summary>
        /// Needs an existing connection, and needs m_localPlayer to be a LocalPlayerItem because
        /// GetLocalPlayerItem returns null otherwise. OnConnected calls it right after the
        /// connection is up.
        /// </summary>
        public virtual bool Logon()
        {
            GetLocalPlayerItem().SetAuthenticationData(m_pAuthenticationData);
            m_pConnection.DoLogon(m_pAuthenticationData);
            return true;
        }

        /// <summary>
        /// Sets m_bShutdown first, so callbacks, queued messages and reconnect timers that arrive
        /// later are ignored. The live timer keeps running, but PeriodicWorkHdl returns at once
        /// because the connection is null.
        /// </summary>
        public virtual void LogOut()
        {
            m_bShutdown = true;

            if (m_pConnection != null)
            {
                m_pConnection.LogOff();
                m_pConnection.Disconnect();
                m_pConnection = null;
            }
            DisposeAutoReconnectTimer();
        }

        /// <summary>
        /// While m_bInChange is set, a positive result only refreshes the player's authentication
        /// data and raises an alert. Otherwise a positive result accepts a new account: rank is set
        /// to 1 and a NEWACCOUNT message goes from NONE to SERVER, and its reply reaches
        /// HandleNewAccountMsg. A zero or negative result logs off.
        /// </summary>
        public virtual void OnChangePasswordDiaClosed(int _nResult)
        {
            if (m_bInChange)
            {
                if (_nResult > 0)
                {
                    GetLocalPlayerItem().SetAuthenticationData(m_pAuthenticationData);
                    m_alertListener.Alert("Password changed");
                }
            }
            else if (_nResult > 0)
            { //Accept
                // UID is saved, so no need to store it... but not in the m_pAuthenicationData and not in our instance on the server.
                // cheeky, but fine.
                GetLocalPlayerItem().SetAuthenticationData(m_pAuthenticationData);

                CBPlayerData rPData = m_localPlayer.m_aData;
                rPData.Rank.m_nRank = 1;

                CSocketsMessage pNewMsg = rPData.GetSocketsMessage(SocketsMessageType.NEWACCOUNT);
                pNewMsg.Address((int)ConnectId.NONE, (int)ConnectId.SERVER);
                Send(pNewMsg);

            }
            else
            {
                m_pConnection.LogOff();
            }
        }
        /// <summary>
        /// Raised by the connection's OnLobbyConnect event. Logon runs directly on the raising
        /// thread, and timer setup is posted to the context. If LogOut already ran, the new
        /// connection is closed instead.
        /// </summary>
        public void OnConnected(Object sender, ConnectArgs e)
        {
            if (!m_bShutdown)
            {
                nLoginTickCount = Environment.TickCount;

                Logon();

                SyncContext.Post(_OnConnected, null);
            }
            else
            {
                LogOut();
                Disconnect();
            }
        }

        /// <summary>
        /// Starts the live timer, refills the retry count and cancels any pending reconnect, then
        /// raises OnReconnect; this also happens on the first connect.
        /// </summary>
        private void _OnConnected(Object _dummy)
        {
            CreateLiveTimer();

            m_cntReconnectRetries = RECONNECT_TRIES;
            DisposeAutoReconnectTimer();

            if (OnReconnect != null)
            {
                OnReconnect(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns true when the message was handled or the manager is shutting down. It returns
        /// false for types not listed here, which an override can check to handle more types.
        /// </summary>
        public virtual bool OnPostProcessMessage(CSocketsMessage _rMsg)
        {
            if (m_bShutdown) 
                return true;

            bool bRet = true;

            // Pending async calls come first, so a message that completes one is not dispatched by
            // type.
            if (m_invoker.HandleMessage(_rMsg))
            {
                return true;
            }

            switch ((SocketsMessageType)_rMsg.GetSType())
            {
                case SocketsMessageType.NEWACCOUNT:
                    HandleNewAccountMsg(_rMsg);
                    break;

                case SocketsMessageType.FORCE_LOGOFF:
                    HandleForcedLogOff(1);
                    break;
                case SocketsMessageType.INAPPPURCHASE_REPLY:
                    HandleInAppPurchaseMsg(_rMsg);
                    break;


                case SocketsMessageType.INAPPPURCHASE_LIST_REPLY:
                    HandleInAppPurchaseListMsg(_rMsg);
                    break;

                case SocketsMessageType.RECONNECT_OK:
                    HandleReconnectMsg(_rMsg);
                    break;

                case SocketsMessageType.REDIRECT:
                    HandleRedirectMsg(_rMsg);
                    break;


                case SocketsMessageType.ACCOUNTEXPIRED:
                    HandleAccountExpiredMsg(_rMsg);
                    break;

                case SocketsMessageType.ACCOUNTEXPIRES_SOON:
                    HandleAccountExpiresSoonMsg(_rMsg);
                    break;


                case SocketsMessageType.SERVER_ISALIVE:
                    HandleServerIsAliveMsg(_rMsg);
                    break;

                case SocketsMessageType.REQUESTSERIALID:
                    HandleRequestSerialIdMsg(_rMsg);
                    break;

                case SocketsMessageType.SERIALIDANSWER:
                    HandleSerialIdAnswerMsg(_rMsg);
                    break;

                case SocketsMessageType.REQUESTSERIALCONVERSION_ANSWER:
                    HandleRequestChessSerialFromA3Msg(_rMsg);
                    break;

                case SocketsMessageType.STATISTICSDATA:
                    HandleShowServerStatistics(_rMsg);
                    break;

                case SocketsMessageType.ACCESS_DENIED:
                    HandleAccessDenied(_rMsg);
                    break;

                default:
                    bRet = false;
                    break;
            }
            return bRet;
        }



        /// <summary>
        /// Only queues the message and returns true; the real handling happens later on the context
        /// thread in OnPostProcessMessage.
        /// </summary>
        public virtual bool OnProcessMessage(CSocketsMessage rMsg)
        {
            PostMessage(rMsg);
            return true;
        }

        /// <summary>
        /// Posts a callback PeriodicWorkHdl handler on main thread.
        /// </summary>
        public void PostPeriodicWorkHdl(Object sender)
        {
            // The live timer fires on a thread-pool thread; posting keeps the periodic work on the
            // same thread as the other state changes.
            m_ctx.Post(PeriodicWorkHdl, sender);
        }

        public virtual void PeriodicWorkHdl(Object sender)
        {
            if (m_pConnection == null) return;

            if (!m_bShutdown)
            {
                // check if we are idle for all too long
                CheckIdleStatus();

                // Pings only after the connection has been idle for 30 seconds, so a busy link
                // sends no extra traffic.
                if (m_pConnection.IsIdleForNSecs(IDLE_TO_PING))
                {
                    PingServer();
                }

                // Example: after four unanswered pings, queries 4 minus answered 0 gives 4, which
                // is more than 3, so a reconnect starts. A pending delayed reconnect holds this
                // back.
                if (m_nConnectQueries - m_nConnectQueriesAnswered > MAX_LOST_QUERIES
                    && m_timerOnErrorReconnector == null)
                {   // this needs todo on main thread
                    Logger.Debug(TAG, "Reconnect @ PeriodicWorkHdl");
                    Reconnect();
                }
            }
        }
        /// <summary>
        /// Raises OnLostConnect, alerts and logs, then zeroes the ping counters so the new
        /// connection starts with no lost pings. It then replaces the connection, and the result
        /// comes back through OnConnected.
        /// </summary>
        private void Reconnect()
        {
            if (OnLostConnect != null)
            {
                OnLostConnect(this, EventArgs.Empty);
            }
            m_alertListener.Alert(Messages.Mess("M_APP_Connection_lost"));
            LogIntoChat("CONNECTION LOST, reconnnecting...");

            // Without this reset the lost-ping difference would stay above 3 and every tick would
            // reconnect again.
            m_nConnectQueriesAnswered = m_nConnectQueries = 0;

            Disconnect();
            Connect();
        }

        /// <summary>
        /// Expected to be executed only on UI thread.
        /// </summary>
        private void DisposeAutoReconnectTimer()
        {
            Logger.Debug(TAG, $"DisposeAutoReconnectTimer IN {m_timerOnErrorReconnector}");
            if (m_timerOnErrorReconnector != null)
            {
                // Change(-1, -1) stops further firing before Dispose; a callback already running
                // can still post PostAutoReconnect.
                m_timerOnErrorReconnector.Change(-1, -1);
                m_timerOnErrorReconnector.Dispose();
                m_timerOnErrorReconnector = null;
            }
            Logger.Debug(TAG, $"DisposeAutoReconnectTimer OUT {m_timerOnErrorReconnector}");
        }

        private void DisposeTimer()
        {
            if (m_timer != null)
            {
                m_timer.Change(-1, -1);
                m_timer.Dispose();
                m_timer = null;
            }
        }
        /// <summary>
        /// Sends straight through m_pConnection, so a connection must exist. It records the send
        /// time in m_nClientPingTickCount.
        /// </summary>
        public void PingClient(int idClient, int idSession)
        {
            CSocketsMessage pMsg = new CSocketsMessage(SocketsMessageType.CLIENTPING);
            pMsg.Address(GetNId(), idClient);
            m_pConnection.Send(pMsg);
            m_nClientPingTickCount = Environment.TickCount;
        }


        /// <summary>
        /// When connected, it sends QUERY_SERVERALIVE and counts one outstanding query. When the
        /// connection exists but is down, it adds MAX_LOST_QUERIES + 1 = 4, so the lost-ping check
        /// in PeriodicWorkHdl passes on the same tick. With no connection at all it does nothing.
        /// </summary>
        public void PingServer()
        {
            if (m_pConnection != null)
            {
                if (m_pConnection.IsConnected)
                {
                    CSocketsMessage rMsg = new CSocketsMessage(SocketsMessageType.QUERY_SERVERALIVE, GetNId(), 1);
                    m_pConnection.Send(rMsg);
                    LogIntoChat("Testing Connection...");

                    m_nConnectQueries++;
                    m_nPingTickCount = Environment.TickCount;


                }
                else
                {
                    LogIntoChat("No connect. Fake Ping");
                    m_nConnectQueries += MAX_LOST_QUERIES + 1;
                }
            }
        }
        /// <summary>
        /// Can be called from any thread. Each call queues under the lock and posts one drain to
        /// the context.
        /// </summary>
        public void PostMessage(CSocketsMessage aMsg)
        {
            lock (this)
            {
                m_queMessages.Enqueue(aMsg);
            }
            m_ctx.Post((_) => {
                DoPostMessage();
            }, null);
        }

        public void ResetExpires()
        {
            bAccountExpiresSoon = false;
            bAccountIsExpired = false;
        }

        /// <summary>
        /// The receiver defaults to 1 unless the caller gives another id.
        /// </summary>
        public void Send(ISocketMessageable _msg, int _idReceiver = 1)
        {
            CSocketsMessage rMsg = _msg.GetSocketsMessage();
            rMsg.SetIdReceiver(_idReceiver);
            Send(rMsg);
        }


        public void Send(CSocketsMessage rMsg)
        {
            m_pConnection?.Send(rMsg);
        }

        public virtual void SendPlayerData()
        {
        }

        protected void CreateLiveTimer()
        {
            // The first tick comes 10 seconds after start, then every 10 seconds.
            m_timer = new Timer(PostPeriodicWorkHdl, null,
                        TimeSpan.FromSeconds(PERIOD_SECS), TimeSpan.FromSeconds(PERIOD_SECS));
        }

        /// <summary>
        /// Logs off and notifies m_events only when a connection exists, and it does not
        /// disconnect. The chat log line is written in either case.
        /// </summary>
        protected void HandleForcedLogOff(int nPopCount)
        {
            if (m_pConnection != null)
            {
                m_pConnection.LogOff();
                m_events.OnForceLogoff(this, nPopCount);
            }

            LogIntoChat(Messages.Mess("M_SERVER_FORCED_LOGOFF"));
        }

        private void HandleAccessDenied(CSocketsMessage rMsg)
        {
            m_events.OnAccessDenied(this);
        }

        private void HandleAccountExpiredMsg(CSocketsMessage rMsg)
        {
            bAccountIsExpired = true;
            bRequestSubscriptions = true;
            OnAccountExpired?.Invoke(this);
        }

        private void HandleAccountExpiresSoonMsg(CSocketsMessage rMsg)
        {
            bAccountExpiresSoon = true;
            OnAccountExpiresSoon?.Invoke(this);
        }

        private void HandleNewAccountMsg(CSocketsMessage rMsg)
        {
            // The connection's id timer is stopped before the result is read.
            m_pConnection.StopIdTimer();
            NewAccount res = (NewAccount)rMsg.GetIntVal();
            // On SUCCESS, OnNewAccountResponse is raised and then OnNewAccountSuccess logs on
            // again. Any other result only raises the event.
            if (res == NewAccount.SUCCESS)
            {
                if (OnNewAccountResponse != null)
                {
                    OnNewAccountResponse(this, res);
                }

                OnNewAccountSuccess();
            }
            else
            {
                if (OnNewAccountResponse != null)
                {
                    OnNewAccountResponse(this, res);
                }
            }
        }


        private void HandleRedirectMsg(CSocketsMessage rMsg) { }

        private void HandleServerIsAliveMsg(CSocketsMessage rMsg)
        {
            // Averages the previous estimate with the new round trip. Example: estimate 1000 and
            // delta 200 give (1000 + 200) / 2 = 600. It only runs while a ping is outstanding;
            // otherwise a reply only raises the answered count.
            if (m_nPingTickCount > 0)
            {   // accumulative
                int delta = Environment.TickCount - m_nPingTickCount;

                LogIntoChat("Time= " + (delta * 0.001) + " sec");

                m_lastPingTime += delta;
                m_lastPingTime /= 2;
            }
            m_nPingTickCount = -1;
            m_nConnectQueriesAnswered++;
        }

        private void HandleShowServerStatistics(CSocketsMessage rMsg)
        {
            StatisticsData data = new StatisticsData();

            DataBuffer pRecData = rMsg.GetPDataBuf();
            // Rewinds the buffer before StatisticsData reads it.
            pRecData.Rewind();

            data.ReadFromDataBuffer(pRecData);

            m_events.OnReceivedStatistics(this, data);
        }


        private void OnGuidLimitExceeded()
        {

        }

        private void OnNewAccountSuccess()
        {
            // Mode 0 is set before repeating the logon with the same authentication data.
            m_pAuthenticationData.m_nMode = 0;
            m_pConnection.DoLogon(m_pAuthenticationData);
        }

        /// <summary>
        /// The reply comes back as INAPPPURCHASE_LIST_REPLY and goes to HandleInAppPurchaseListMsg.
        /// </summary>
        public void RequestInAppPurchaseList()
        {
            CSocketsMessage rMsg = new CSocketsMessage(SocketsMessageType.REQUEST_INAPPPURCHASE_LIST);
            rMsg.SetIdReceiver((int)ConnectId.SERVER);
            rMsg.SetIdSender(GetNId());
            Send(rMsg);
        }

        /// <summary>
        /// Sends the request without waiting. A reply reaches m_hdlInAppPurchase unless a pending
        /// BeginSubscribe takes it.
        /// </summary>
        public void Subscribe(String strId)
        {
            InAppPurchaseDataRequest rMsg = new InAppPurchaseDataRequest(m_pAuthenticationData.UID, strId);

            Send(rMsg);

        }

        /// <summary>
        /// Sends the request and waits for an INAPPPURCHASE_REPLY whose ProductID equals the
        /// requested id. The filter keeps the parsed reply in slot 0, and the deserializer returns
        /// it, so the message is parsed only once. Replies for other products go on to
        /// HandleInAppPurchaseMsg.
        /// </summary>
        public System.IAsyncResult BeginSubscribe(string _strProductID, System.AsyncCallback _cb, object _ctx = null)
        {
            return this.m_invoker.BeginInvoke<string, InAppPurchaseDataReply, InAppPurchaseDataReply>(_strProductID,
                (_strProdID) =>
                {
                    return new InAppPurchaseDataRequest(m_pAuthenticationData.UID, _strProdID).GetSocketsMessage();
                }, SocketsMessageType.INAPPPURCHASE_REPLY, 0,
                (_msg, _replies) =>
                {
                    _replies[0] = new InAppPurchaseDataReply(_msg);
                    return _replies[0].ProductID.Equals(_strProductID);
                }, (_msg, _replies2) =>
                {
                    return _replies2[0];
                }, _cb, _ctx);
        }

        public InAppPurchaseDataReply EndSubscribe(System.IAsyncResult _ar)
        {
            return this.m_invoker.EndInvoke<InAppPurchaseDataReply>(_ar);
        }

        private void HandleInAppPurchaseMsg(CSocketsMessage rMsg)
        {
            InAppPurchaseDataReply rData = new InAppPurchaseDataReply(rMsg);

            if (m_hdlInAppPurchase != null)
            {
                m_hdlInAppPurchase(rData);
            }
        }

        private void HandleInAppPurchaseListMsg(CSocketsMessage rMsg)
        {
            DataBuffer pDataBuffer = rMsg.GetPDataBuf();
            pDataBuffer.Rewind();

            List<SubscriptionItem> vecIds = new List<SubscriptionItem>();
            // The payload is an int count followed by that many SubscriptionItem records; a count
            // of zero or less gives an empty list.
            int nSize = pDataBuffer.ReadInt();
            for (int i = 0; i < nSize; i++)
            {
                SubscriptionItem productId = new SubscriptionItem();
                productId.ReadFromDataBuffer(pDataBuffer);
                vecIds.Add(productId);
            }


            if (m_hdlInAppPurchaseList != null)
            {
                m_hdlInAppPurchaseList(vecIds);
            }
        }

        private void HandleRequestChessSerialFromA3Msg(CSocketsMessage rMsg) { }
        private void HandleRequestSerialIdMsg(CSocketsMessage rMsg) { }




        /// <summary>
        /// After rewinding, the payload is written in this order: UID, the accepted flag, then the
        /// serial.
        /// </summary>
        public void SendSerial(string strSerial, bool bPressedOk)
        {


            CSocketsMessage rMsg = new CSocketsMessage(SocketsMessageType.SERIALIDDATA);
            rMsg.SetIdReceiver((int)ConnectId.SERVER);
            rMsg.SetIdSender(GetNId());

            DataBuffer pData = rMsg.GetPDataBuf();
            pData.Rewind();

            pData.WriteString(m_pAuthenticationData.UID);
            pData.WriteBool(bPressedOk); //user accepted or rejected
            pData.WriteString(strSerial);


            Send(rMsg);

        }

        /// <summary>
        /// Any SERIALIDANSWER completes the oldest pending call and is parsed as a SerialReply;
        /// EndSendSerial returns its Response.
        /// </summary>
        public System.IAsyncResult BeginSendSerial(string _strSerial, System.AsyncCallback _cb, object _ctx = null)
        {
            return m_invoker.BeginInvoke<string, int, SerialReply>(_strSerial,
                (_strSer) =>
                {
                    return new SerialData(m_pAuthenticationData.UID, _strSer).GetSocketsMessage();
                }, SocketsMessageType.SERIALIDANSWER, 0,
                (_msg, _replies) =>
                {
                    return true; // whatever is received..
                }, (_msg, _replies) =>
                {
                    return new SerialReply(_msg);
                },
            _cb, _ctx);
        }

        public SerialNumberItem.SERIALNUMBER EndSendSerial(System.IAsyncResult _ar)
        {
            return m_invoker.EndInvoke<SerialReply>(_ar).Response;
        }



        private void HandleSerialIdAnswerMsg(CSocketsMessage rMsg) { }
    }
}
