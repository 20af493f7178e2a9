/*
 * Drives the client side of a lobby session. It opens a LobbyClientConnection, logs on once
 * connected, and keeps the link alive with a 10-second timer. That timer pings the server when the
 * connection has been idle and reconnects after too many unanswered pings. Messages handed to
 * OnProcessMessage are queued on the LobbyManagerWinLink, which replays them through its
 * OnPostMessage event; the constructor wires that event to OnPostProcessMessage. That switch
 * routes each message type to a handler that parses the rewound DataBuffer and reacts through
 * WinLink alerts, dialogs or events. The new-account flow spans the user-data dialog, the password
 * dialog and the NEWACCOUNT reply, coordinated by the bInChange and bInEditNewAccountDia flags.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Collections.Concurrent;

namespace FrameWork {
    public class LobbyManager {

		/// <summary>
		/// Raised from HandleInAppPurchaseMsg with the parsed reply, only when at least one handler
		/// is attached.
		/// </summary>
		public delegate void InAppPurchaseReplyReceived( InAppPurchaseDataReply aData );
		public event InAppPurchaseReplyReceived m_hdlInAppPurchase;

		/// <summary>
		/// Raised from HandleInAppPurchaseListMsg with the items in the order they were read from
		/// the message body.
		/// </summary>
		public delegate void InAppPurchaseListReplyReceived( List<SubscriptionItem> vecIds );
		public event InAppPurchaseListReplyReceived m_hdlInAppPurchaseList;

		/// <summary>
		/// Drops the message without error when no connection exists, for example before Connect or
		/// after LogOut.
		/// </summary>
		public void Send(CSocketsMessage rMsg)                      { if (m_pConnection != null) m_pConnection.Send(rMsg); }

		/// <summary>
		/// Set by ChangeUserData and ChangePassword; the dialog-closed handlers read it to tell
		/// editing an existing account apart from creating a new one.
		/// </summary>
		public bool bInChange			            = false;

		/// <summary>
		/// Environment.TickCount when the last server ping went out; HandleServerIsAliveMsg sets it
		/// to -1 once the reply arrives.
		/// </summary>
		protected int			  m_nPingTickCount;
		protected PlayerItem      m_pLocalPlayer                    = null;
		protected int			  m_nClientPingTickCount;

		/// <summary>
		/// Set by LogOut; while true, PeriodicWorkHdl does no work.
		/// </summary>
		protected  bool			  bShutdown						    = false;
		/// <summary>
		/// Keep-alive timer made by CreateLiveTimer; null before the first connect and again while
		/// a reconnect is under way.
		/// </summary>
		protected Timer		    m_pIdTimer                        = null;
		protected Timer		   m_pPingTimer                      = null;
		protected int            nLoginTickCount                   = 0;

		/// <summary>
		/// Pings sent by PingServer and replies counted in HandleServerIsAliveMsg; PeriodicWorkHdl
		/// reconnects when the gap exceeds 3, then zeroes both.
		/// </summary>
		protected int			m_nConnectQueriesAnswered;
		protected int			m_nConnectQueries;
		protected  LobbyClientConnection m_pConnection		        = null;
		protected  AuthenticationData  m_pAuthenticationData		= new AuthenticationData("SilverlightTest", "<password>","");
		protected  NetAddress		   m_rAddress                   = new NetAddress("www.lobby.example", 4502);
		protected bool				   m_bIdReceived;
		protected  LobbyManagerWinLink m_pWinLink			        = null;
		protected int m_nServerTimeUTC;	//UTC in minutes

		protected bool bInEditNewAccountDia				            = false;
		/// <summary>
		/// In the code here it is read by LogOut, where true keeps the connection open.
		/// </summary>
		protected bool bRequestSubscriptions = false;
		protected bool bAccountIsExpired = false;
		protected bool m_bIsGuest = false;

		/// <summary>
		/// Half the last measured server round trip, in milliseconds.
		/// </summary>
		protected int m_nMyLagMilliSecs = 0;
		/// <summary>
		/// Subscribes to the WinLink message event first, so queued server messages reach
		/// OnPostProcessMessage. The player item comes from the WinLink, but CreateLocalPlayer runs
		/// last and assigns m_pLocalPlayer again, so its result is what the manager keeps. Because
		/// that method is virtual, an override runs before a subclass constructor body.
		/// </summary>
		public LobbyManager( LobbyManagerWinLink rWinLink, AuthenticationData pAuthenticationData )
		{
			m_pWinLink = rWinLink;
			m_pWinLink.OnPostMessage += OnPostProcessMessage;

			m_pLocalPlayer = rWinLink.CreateLocalPlayerItem(pAuthenticationData);

			m_pAuthenticationData = pAuthenticationData;
			CreateLocalPlayer();
		}

		#region login connection

		/// <summary>
		/// Each call builds a new connection object and replaces m_pConnection; HandleRedirectMsg
		/// and PeriodicWorkHdl also call it to reconnect. OnConnected is attached before Create is
		/// called.
		/// </summary>
		public virtual void Connect()
		{
			m_pConnection = new LobbyClientConnection(m_pAuthenticationData, 1, m_rAddress, 15);
			m_pConnection.SetLobbyManager(this);
			m_pConnection.OnLobbyConnect  += new ConnectEventHandler(OnConnected);
			m_pConnection.SetCodeKey(109839178);
			m_pConnection.Create();
		}

		/// <summary>
		/// Runs when the connection reports it is up: it stamps the login time, sends the logon and
		/// starts the keep-alive timer. CreateLiveTimer only creates the timer when none exists, so
		/// repeated connects do not stack timers.
		/// </summary>
		public void   OnConnected(object sender, ConnectArgs e)
		{
			LogIntoChat("LobbyManager::OnConnected");
			nLoginTickCount = Environment.TickCount;

			Logon();
			CreateLiveTimer();
		}

		/// <summary>
		/// The local player gets the authentication data before DoLogon, so its user id, password
		/// and mode match what is sent. Always returns true.
		/// </summary>
		public virtual bool Logon()
		{
			GetLocalPlayerItem().SetAuthenticationData(m_pAuthenticationData);

			m_pConnection.DoLogon(m_pAuthenticationData);
		
			return true;
		}
		#endregion

		/// <summary>
		/// Returns true for the message types listed here and false for any other type.
		/// FORCE_LOGOFF closes with pop count 1.
		/// </summary>
		public virtual bool OnPostProcessMessage(CSocketsMessage rMsg)
		{
			switch (rMsg.GetSType())
		    {
				case (int)SocketsMessageType.NEWACCOUNT:                HandleNewAccountMsg(rMsg); break;
				case (int)SocketsMessageType.FORCE_LOGOFF:	            HandleForcedLogOff(1); break;
				case (int)SocketsMessageType.INAPPPURCHASE_REPLY:		HandleInAppPurchaseMsg(rMsg); break;
				case (int)SocketsMessageType.INAPPPURCHASE_LIST_REPLY:  HandleInAppPurchaseListMsg(rMsg); break;
				case (int)SocketsMessageType.RECONNECT_OK: 			    HandleReconnectMsg(rMsg); break;
				case (int)SocketsMessageType.REDIRECT: 				    HandleRedirectMsg(rMsg);  break;
			    case (int)SocketsMessageType.ACCOUNTEXPIRED:            HandleAccountExpiredMsg(rMsg); break;
			    case (int)SocketsMessageType.ACCOUNTEXPIRES_SOON:       HandleAccountExpiresSoonMsg(rMsg); break;
			    case (int)SocketsMessageType.SERVER_ISALIVE:            HandleServerIsAliveMsg(rMsg); break;
			    case (int)SocketsMessageType.REQUESTSERIALID:           HandleRequestSerialIdMsg(rMsg); break;
			    case (int)SocketsMessageType.SERIALIDANSWER:            HandleSerialIdAnswerMsg(rMsg); break;
			    case (int)SocketsMessageType.REQUESTSERIALCONVERSION_ANSWER: HandleRequestChessSerialFromA3Msg(rMsg); break;
				case (int)SocketsMessageType.STATISTICSDATA:			HandleShowServerStatistics(rMsg);break;
			    case (int)SocketsMessageType.ACCESS_DENIED:             HandleAccessDenied(rMsg); break;
				default :       return false;
            }
        	

	    return true;
    }

        #region InAppPurchaseRequests
	    /// <summary>
	    /// Asks the server for the purchasable items; the answer arrives as
	    /// INAPPPURCHASE_LIST_REPLY and is passed on through m_hdlInAppPurchaseList.
	    /// </summary>
	    public void RequestInAppPurchaseList()
	    {
			CSocketsMessage rMsg = new CSocketsMessage(SocketsMessageType.REQUEST_INAPPPURCHASE_LIST);
		    rMsg.SetIdReceiver((int)ConnectId.SERVER);
		    rMsg.SetIdSender(GetNId());
		    Send(rMsg);
	    }

	    /// <summary>
	    /// The body holds UID, item id, an empty string and the receipt, in that order, written
	    /// after Rewind so they start at the head of the buffer. The reply comes back as
	    /// INAPPPURCHASE_REPLY.
	    /// </summary>
	    public void Subscribe(string strId, string strReceipt)
	    {
		    CSocketsMessage rMsg = new CSocketsMessage(SocketsMessageType.INAPPPURCHASE);
		    rMsg.SetIdReceiver((int)ConnectId.SERVER);
			rMsg.SetIdSender(GetNId());
		    DataBuffer pBuffer = rMsg.GetPDataBuf();
		    pBuffer.Rewind();
		    pBuffer.WriteString(m_pAuthenticationData.UID);
		    pBuffer.WriteString(strId);
		    pBuffer.WriteString("");
		    pBuffer.WriteString(strReceipt);
		    Send(rMsg);
        }

	    private void HandleInAppPurchaseMsg(CSocketsMessage rMsg)
	    {
		    DataBuffer pBuf = rMsg.GetPDataBuf();
		    pBuf.Rewind();

		    // The reply object reads its fields from the rewound buffer, so parsing starts at the
		    // beginning of the body.
		    InAppPurchaseDataReply aData = new InAppPurchaseDataReply(rMsg);
		    aData.ReadFromDataBuffer(pBuf);

		    if (m_hdlInAppPurchase != null) 
			    m_hdlInAppPurchase(aData);
	    }

	    private void HandleInAppPurchaseListMsg(CSocketsMessage rMsg)
	    {
		    DataBuffer pBuf = rMsg.GetPDataBuf();
		    pBuf.Rewind();

		    var vecIds = new List<SubscriptionItem>();
		    // The body is an int count followed by that many items. A count of zero or less yields
		    // an empty list, which is still passed to the handlers.
		    int nCount = pBuf.ReadInt();
		    for (int n = 0; n < nCount; n++)
		    {
			    SubscriptionItem aItem = new SubscriptionItem();
			    aItem.ReadFromDataBuffer(pBuf);
			    vecIds.Add(aItem);
            }
		    if (m_hdlInAppPurchaseList != null) 
			    m_hdlInAppPurchaseList(vecIds);
	    }
	    #endregion
		#region ping client
		/// <summary>
		/// Does nothing unless connected. Each call makes a new 3 second timer and disposes
		/// the one before.
		/// </summary>
		public void PingClient(int idClient, int idSession)
		{
			if (m_pConnection != null && m_pConnection.IsConnected)
			{
				CSocketsMessage rMsg = new CSocketsMessage( SocketsMessageType.CLIENTPING );
				rMsg.Address(GetNId(), idClient);
				m_pConnection.Send(rMsg);

				m_nClientPingTickCount = Environment.TickCount;
				if (m_pPingTimer != null)
					m_pPingTimer.Dispose();
				// System.Threading.Timer: the first tick comes 3 s after the send and then every 3
				// s while the timer lives, each on a thread-pool thread.
				m_pPingTimer = new Timer(PingTimeoutHdl, null, TimeSpan.FromSeconds(3), TimeSpan.FromMilliseconds(3000));
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread. It disposes the ping timer on its first tick so the
		/// 3-second period does not repeat the alert, then calls the OnPingTimeout hook.
		/// </summary>
		public void PingTimeoutHdl(object sender)
	    {
		    if (m_pPingTimer != null)
				m_pPingTimer.Dispose();
		    m_pPingTimer = null;

		    m_pWinLink.Alert("Cannot reach your opponent");
		    OnPingTimeout();
	    }

	    /// <summary>
	    /// Empty hook for subclasses, called after the timeout alert.
	    /// </summary>
	    public virtual void OnPingTimeout()
	    {
        }

		/// <summary>
		/// Returns 0 while there is no connection; otherwise returns the id held by the connection.
		/// </summary>
		public int	GetNId()														{ return (m_pConnection != null) ? m_pConnection.m_nId : 0; }

        #endregion

		/// <summary>
		/// Parses StatisticsData from the start of the body and hands it to the WinLink for
		/// display.
		/// </summary>
		private void HandleShowServerStatistics(CSocketsMessage rMsg)
	    {
		    StatisticsData rStats = new StatisticsData();
		    DataBuffer pBuf = rMsg.GetPDataBuf();
		    pBuf.Rewind();
		    rStats.ReadFromDataBuffer(pBuf);
		
		    m_pWinLink.ShowStatistics(rStats);
        }

       	/// <summary>
       	/// Only logs the reconnect notice; subclasses can override it to add behaviour.
       	/// </summary>
       	public virtual void HandleReconnectMsg(CSocketsMessage rMsg)
		{
			LogIntoChat( Messages.Mess("M_TRYING_TO_RECONNECT"));
		}

		/// <summary>
		/// Switches to the host sent by the server, logs off a connection that already has an id,
		/// and then opens a new connection with Connect.
		/// </summary>
		private void HandleRedirectMsg(CSocketsMessage rMsg)
		{
			DataBuffer pBuf = rMsg.GetPDataBuf();
			pBuf.Rewind();
			NetAddress address = new NetAddress();
			address.ReadFromDataBuffer(pBuf);
			// The port is carried over from the old address. If the port was 4502 and the redirect
			// names another host, the next Connect goes to that host on 4502.
			int nServerPort = m_rAddress.GetPort();
			m_rAddress = address;
			m_rAddress.SetPort(nServerPort);

			if (m_pConnection.HasIdReceived()) // already connected
				m_pConnection.LogOff();

			Connect();
		}

#region Errors: ow, alreadyon, lockout, guiddisabled
		/// <summary>
		/// Each of these alerts with a localized text and then forces a logoff; an invalid password
		/// uses pop count 2, the others use 1.
		/// </summary>
		public void OnInvalidPassword()	   { m_pWinLink.Alert(Messages.Mess("M_Invalid_password"));	HandleForcedLogOff(2); }
        public void OnAlreadyLoggedOn()    { m_pWinLink.Alert(Messages.Mess("m_you_are_Already_connected"));	HandleForcedLogOff(1); }
        public void OnAccountLockout()     { m_pWinLink.Alert(Messages.Mess("m_too_many_wrong_passwords_account_locked"));	HandleForcedLogOff(1); }
        public void OnGuidDisabled()       { m_pWinLink.Alert(Messages.Mess("m_Guid_disabled"));			HandleForcedLogOff(1); }
		public void OnReceiveIdTimeout() { m_pWinLink.Alert(Messages.Mess("m_server_Timeout")); HandleForcedLogOff(1); }
#endregion

		/// <summary>
		/// Does no handling itself. It queues the message on the WinLink, whose DoPostMessage, run
		/// through the app dispatcher, later delivers it to OnPostProcessMessage.
		/// </summary>
		public virtual bool OnProcessMessage(CSocketsMessage rMsg)
		{
			m_pWinLink.PostMessage(rMsg);
			return true;
		}

		/// <summary>
		/// Logoff and window close happen only when a connection exists, but the chat notice is
		/// logged either way. nPopCount is passed on to WinLink.Close.
		/// </summary>
		protected void   HandleForcedLogOff(int nPopCount)
		{
			if (m_pConnection != null)
			{ 
				m_pConnection.LogOff();
				m_pWinLink.Close(nPopCount);
    		}
	
			LogIntoChat( Messages.Mess("M_SERVER_FORCED_LOGOFF"));
		}

		private void HandleAccessDenied(CSocketsMessage rMsg)
	    {
		    m_pWinLink.ShowUpgrades();
	    }

	    /// <summary>
	    /// Marks the account as expired and sets bRequestSubscriptions, which makes a later LogOut
	    /// leave the connection open.
	    /// </summary>
	    private void HandleAccountExpiredMsg(CSocketsMessage rMsg)
	    {
			bAccountIsExpired = true;

		    bRequestSubscriptions = true;
	    }

	    private void HandleAccountExpiresSoonMsg(CSocketsMessage rMsg)
	    {
		    m_pWinLink.Alert(Messages.Mess("M_account_expires_soon"));
	    }
	    #region Serial
	    /// <summary>
	    /// Result codes that HandleSerialIdAnswerMsg reads as the first int of a SERIALIDANSWER
	    /// body.
	    /// </summary>
	    private const int SERIAL_VERIFIED              = 0;
	    private const int SERIAL_INVALID               = 1;
	    private const int SERIAL_UIDS_MAXATTAINED      = 2;
	    private const int SERIAL_DISABLED              = 3;
	    private const int SERIAL_EXPIRED               = 4;
	    private const int SERIAL_CHECKSUM_WRONGSERIAL  = 5;
	    private const int SERIAL_VERSIONMISMATCH       = 6;
	    private const int SERIAL_NOT_VERIFIED          = 7;

	    private void HandleRequestChessSerialFromA3Msg(CSocketsMessage rMsg)
	    {
	    }

	    private void HandleRequestSerialIdMsg(CSocketsMessage rMsg)
	    {
	    }

        /// <summary>
        /// The body holds UID, the bPressedOk flag and the serial, in that order, addressed to the
        /// server.
        /// </summary>
        public void SendSerial(string strSerial, bool bPressedOk)
	    {
		    CSocketsMessage rMsg = new CSocketsMessage(SocketsMessageType.SERIALIDDATA);
		    rMsg.SetIdReceiver((int)ConnectId.SERVER);
		    rMsg.SetIdSender(GetNId());
		    DataBuffer pBuffer = rMsg.GetPDataBuf();
		    pBuffer.Rewind();
		    pBuffer.WriteString(m_pAuthenticationData.UID);
		    pBuffer.WriteBool(bPressedOk);
		    pBuffer.WriteString(strSerial);
		    Send(rMsg);
	    }

	    private void HandleSerialIdAnswerMsg(CSocketsMessage rMsg)
	    {
		    DataBuffer pBuf = rMsg.GetPDataBuf();
		    pBuf.Rewind();
		    int nErrCode = pBuf.ReadInt();
		    // SERIAL_NOT_VERIFIED and any unknown code show nothing; each other code shows its own
		    // localized alert.
		    switch (nErrCode)
		    {
			    case SERIAL_NOT_VERIFIED: break;
			    case SERIAL_VERIFIED: 				    m_pWinLink.Alert(Messages.Mess("M_SERIALNUMBER_VALID"));	break;	// either gold or subscriber new added id
			    case SERIAL_INVALID: 				    m_pWinLink.Alert(Messages.Mess("M_SERIALNUMBER_INVALID")); break;
			    case SERIAL_UIDS_MAXATTAINED: 		    m_pWinLink.Alert(Messages.Mess("M_SERIALNUMBER_MAXACCOUNTSLIMIT")); break; // too many IDs per won CD
			    case SERIAL_DISABLED: 				    m_pWinLink.Alert(Messages.Mess("M_SERIALNUMBER_DISABLED")); break;
			    case SERIAL_EXPIRED: 				    m_pWinLink.Alert(Messages.Mess("M_SERIALNUMBER_EXPIRED")); break;
			    case SERIAL_CHECKSUM_WRONGSERIAL:	    m_pWinLink.Alert(Messages.Mess("M_SERIALNUMBER_CHECKSUMWRONG")); break;
			    case SERIAL_VERSIONMISMATCH:		    m_pWinLink.Alert(Messages.Mess("M_SERIALNUMBER_VERSIONMISMATCH")); break;
			    default: break;
		    }
        }
		#endregion
		#region PingServerMessages (Client - Server ACP - Life)
		private void HandleServerIsAliveMsg(CSocketsMessage rMsg)
		{
			// Elapsed time is logged only while a ping is pending, that is, while the stamp is
			// positive.
			if (m_nPingTickCount > 0)
			{
				string str = (((Environment.TickCount - m_nPingTickCount) * 0.001).ToString()) + " sec";
				LogIntoChat("Time= " + str);
		    }
            
		    // Lag is half the round trip. A ping stamped at tick 50000 and answered at tick 50240
		    // gives 120 ms.
		    m_nMyLagMilliSecs = (Environment.TickCount - m_nPingTickCount) / 2; 
		    // -1 marks that no ping is pending.
		    m_nPingTickCount = -1;
		    m_nConnectQueriesAnswered++;
        }

		/// <summary>
		/// Sends QUERY_SERVERALIVE only when connected. Each send adds to m_nConnectQueries and
		/// restarts the round-trip stamp.
		/// </summary>
		public void PingServer()
		{
			if (m_pConnection != null && m_pConnection.IsConnected)
			{
				CSocketsMessage rMsg = new CSocketsMessage(SocketsMessageType.QUERY_SERVERALIVE, GetNId(), 1);
				m_pConnection.Send(rMsg);
				LogIntoChat("Testing Connection...");
				m_nConnectQueries++;

				m_nPingTickCount = Environment.TickCount;
			}
		}

		public int GetMyLagMilliSecs() { return m_nMyLagMilliSecs; }
		#endregion

		/// <summary>
		/// Null when m_pLocalPlayer is not a LocalPlayerItem.
		/// </summary>
		public LocalPlayerItem     GetLocalPlayerItem()                   { return m_pLocalPlayer as LocalPlayerItem; }	
		/// <summary>
		/// Empty by default; subclasses supply the chat output that the status texts in this class
		/// are written to.
		/// </summary>
		public virtual void        LogIntoChat(string strs)               {}
		public virtual void        LogIntoChat(string strs, string str2) {}

		public virtual void        CreateLocalPlayer()					  { m_pLocalPlayer = new LocalPlayerItem(); }
		public LobbyManagerWinLink GetLobbyManagerWinLink() { return m_pWinLink; }
		public LogonClientConnection GetLogonClientConnection() { return m_pConnection; }
		public virtual bool CanLogOut() { return true; }

		/// <summary>
		/// Sets bShutdown so the keep-alive timer stops working, then logs off and drops the
		/// connection. When bRequestSubscriptions is set, none of this happens.
		/// </summary>
		public virtual void LogOut()
		{
			if (!bRequestSubscriptions)	 //we're just indirectly  shutting the connection down to trigger the subscrition request frame
			{
				bShutdown = true;
				if (m_pConnection != null)
				{
					m_pConnection.LogOff();
					m_pConnection = null;
				}
			}
		}
		public void              Disconnect()                          { m_pConnection.Disconnect(); }
		public bool              IsConnected()                         { return (m_pConnection != null && m_pConnection.IsConnected); }

		/// <summary>
		/// Creates the timer only once: the first tick comes after 10 s and then every 10 s, each
		/// running PeriodicWorkHdl on a thread-pool thread.
		/// </summary>
		protected void CreateLiveTimer() { if (m_pIdTimer == null) m_pIdTimer = new Timer(PeriodicWorkHdl, null, TimeSpan.FromSeconds(10), TimeSpan.FromMilliseconds(10000)); }

		/// <summary>
		/// Each tick runs the CheckIdleStatus hook and pings the server if the connection has been
		/// idle for 30 s. It reconnects once more than 3 pings are unanswered, for example 6 sent
		/// and 2 answered.
		/// </summary>
		public virtual void PeriodicWorkHdl(object sender)
		{
			if (!bShutdown)
			{				
				CheckIdleStatus();

				if (m_pConnection != null && m_pConnection.IsIdleForNSecs(30))
					PingServer();

				if (m_nConnectQueries - m_nConnectQueriesAnswered > 3)
				{
					m_pWinLink.Alert(Messages.Mess("M_APP_Connection_lost"));
					LogIntoChat("CONNECTION LOST, reconnnecting...");
					m_nConnectQueriesAnswered = 0;
					m_nConnectQueries = 0;

					// The timer is disposed and cleared here so that OnConnected on the new
					// connection can create a new one through CreateLiveTimer.
					if (m_pIdTimer != null)
						m_pIdTimer.Dispose();
					m_pIdTimer = null;

					if (m_pConnection != null)
					{
						m_pConnection.Disconnect();

						m_pConnection = null;
					}

					Connect();
				}
			}
		}

		/// <summary>
		/// Stores the server's minutes-from-UTC offset and gives the local player the id the server
		/// assigned; HasIdReceived returns true from then on.
		/// </summary>
		public virtual void IdReceived(YourIdData rYourIdData)
		{
			m_bIdReceived = true;
			m_nServerTimeUTC = rYourIdData.m_nMinutesFromUTC;
			m_pLocalPlayer.Id = rYourIdData.m_nId;
		}

		#region NewAccountMessages
		private void HandleNewAccountMsg(CSocketsMessage rMsg)
	    {
            if (m_pConnection != null) 
				m_pConnection.StopIdTimer();

		    // The result code is the message's int value. Unlisted codes fall to the default
		    // branch, which reads a text of at most 255 characters and shows it, or a fixed text
		    // when it is empty, then reopens the data dialog.
		    int nErr = rMsg.GetIntVal();
		    switch (nErr)
		    {
		        case (int)NewAccount.GUIDLIMIT:							OnGuidLimitExceeded();	    break;
		        case (int)NewAccount.WAITFORDATA: 						        EditNewAccountData(); 	break;
		        case (int)NewAccount.USER_EXISTS: 							        OnUserExists();		    break;
		        case (int)NewAccount.USER_RESERVEDNAME: 							OnUserReservedName();	break;

		        case (int)NewAccount.SUCCESS:  		OnNewAccountSuccess();      break;
		        case (int)NewAccount.FAILURE:	            OnNewAccountFailure();      break;
		        default:
			        DataBuffer pBuf = rMsg.GetPDataBuf();
			        string strMsg = "";
			        pBuf.ReadString(ref strMsg, 255);
			        if (strMsg.Length > 0)
			        {
				        OnNewAccountGenericMessage(strMsg);
			        }
			        else
			        {
				        OnNewAccountGenericMessage("Could not create this user");
			        }

			        break;
		    }
        }

		/// <summary>
		/// bInEditNewAccountDia keeps a second user-data dialog from opening while one is showing;
		/// OnChangeUserDataDiaClosed clears it. The dialog opens with the current UID and an
		/// editable nickname.
		/// </summary>
		private void EditNewAccountData()
		{
			if (!bInEditNewAccountDia)
			{
			    bInEditNewAccountDia = true;
			    m_pLocalPlayer.SetUserId(m_pAuthenticationData.UID);
			    m_pWinLink.ChangeUserData(m_pLocalPlayer, true);
            }
        }

		/// <summary>
		/// Opens the same dialog for an existing account, with the nickname not editable. It sets
		/// bInChange so the close handler sends the data instead of continuing account creation.
		/// </summary>
		public void ChangeUserData()
		{
			bInChange = true;
			m_pWinLink.ChangeUserData(m_pLocalPlayer, false);
        }

	    public virtual void SendPlayerData() {}

	    /// <summary>
	    /// nResult above 0 counts as confirmed. When editing, a confirm calls SendPlayerData. When
	    /// creating, a confirm takes the UID from the player and moves on to the password dialog
	    /// with an empty old password, while a cancel closes the window and logs off.
	    /// </summary>
	    public virtual void OnChangeUserDataDiaClosed(int nResult)
	    {
		    bInEditNewAccountDia = false;
		    if (bInChange)
		    {
			    if (nResult > 0)
			    {
				    SendPlayerData();
            	}
			}
		    else // in new account, but cancel
		    {
			    if (nResult > 0)
			    {
				    m_pAuthenticationData.UID = m_pLocalPlayer.GetUserIdStr();
                    ChangeAuthenticationData("");
				    return;
			    }
			    
				m_pWinLink.Close();
				m_pConnection.LogOff();
		    }
	    }

	    #region ChangePassword
		/// <summary>
		/// Opens the password dialog with the current password as the old one, flagged as a change.
		/// </summary>
		public void ChangePassword()
		{
			bInChange = true;
			ChangeAuthenticationData(m_pAuthenticationData.PWD);
		}
		public void ChangeAuthenticationData(string rStrOldPW)
		{
			m_pWinLink.ChangePassword(rStrOldPW, m_pAuthenticationData);
		}

		/// <summary>
		/// Nothing happens unless the local player is a LocalPlayerItem. For a change, a confirm
		/// reapplies the authentication data and shows a confirmation. For a new account, a confirm
		/// sends NEWACCOUNT from the player data with rank 1, sender NONE and receiver SERVER,
		/// answered through HandleNewAccountMsg; a cancel closes the window and logs off.
		/// </summary>
		public virtual void OnChangePasswordDiaClosed(int nResult)
		{
			if (GetLocalPlayerItem() != null)
			{
				if (bInChange)
				{
					if (nResult > 0)
					{
						GetLocalPlayerItem().SetAuthenticationData(m_pAuthenticationData);
						m_pWinLink.Alert("Password changed");
					}
			    }
				else
				{
					if (nResult > 0)
					{
						GetLocalPlayerItem().SetAuthenticationData(m_pAuthenticationData);
						CBPlayerData aPD = m_pLocalPlayer.m_aData;
						aPD.Rank.m_nRank = 1; //new account   
						CSocketsMessage msg = aPD.GetSocketsMessage(SocketsMessageType.NEWACCOUNT);
						msg.Address((int)ConnectId.NONE, (int)ConnectId.SERVER);
						Send(msg);
					}
					else
					{
						if (m_pWinLink != null)
							m_pWinLink.Close();

						if (m_pConnection != null)
							m_pConnection.LogOff();
                    }
				}
			}
		}
		#endregion
	    public virtual bool IsGuest() { return m_bIsGuest; }
	    public bool HasIdReceived() { return m_bIdReceived; }

        /// <summary>
        /// Both the existing-user and reserved-name cases show the UID with a localized text, then
        /// reopen the data dialog so another name can be entered.
        /// </summary>
        private void OnUserExists()
	    {
			m_pWinLink.Alert( m_pAuthenticationData.UID + "\n" + Messages.Mess("M_EXISTS_ALREADY"));
		    EditNewAccountData();
        }
        private void OnUserReservedName()
		{
			m_pWinLink.Alert(m_pAuthenticationData.UID + "\n" + Messages.Mess("M_IS_RESERVED_NAME"));
			EditNewAccountData();
        }

        /// <summary>
        /// The login mode is reset to 0 before logging on again with the same credentials over the
        /// current connection.
        /// </summary>
        private void OnNewAccountSuccess()
		{
			m_pWinLink.Alert(Messages.Mess("M_NEW_ACCOUNT") + ": "  + m_pAuthenticationData.UID + "\nOK.\n" + Messages.Mess("M_LOGIN") + "....");
			m_pAuthenticationData.m_nMode = 0;
			m_pConnection.DoLogon(m_pAuthenticationData);
        }
        private void OnNewAccountFailure()
		{
			m_pWinLink.Alert("Server problem. Could not create new account");
			m_pWinLink.Close();
		}
        private void OnNewAccountGenericMessage(string rStr)
		{
			 m_pWinLink.Alert(rStr);
			 EditNewAccountData();
		}
        /// <summary>
        /// Too many accounts and a server failure both end account creation by closing the window.
        /// </summary>
        private void OnGuidLimitExceeded()
		{
			m_pWinLink.Alert(Messages.Mess("M_MAXIMUM_NUMBER_OF_ACCOUNTS_REACHED"));
			m_pWinLink.Close();
        }
        #endregion
		/// <summary>
		/// Empty hook run at the start of each keep-alive tick while the manager is not shut down.
		/// </summary>
		public virtual void    CheckIdleStatus() {}

	}
}
