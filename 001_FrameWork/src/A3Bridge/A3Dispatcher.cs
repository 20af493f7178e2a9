/*
 * Runs one request and reply with a server. A3ClientApp.ExecuteCommand builds an A3SingleClient
 * and blocks while that object steps a state machine: connect, wait for the connect and ID events,
 * send the text and an address, wait for a reply, log off and stop. The steps run from a 250 ms
 * loop on the calling thread and from a 300 ms timer. A3ClientClient owns the A3Connection and
 * passes its connect, ID and string events back to A3SingleClient, which hands the answer to
 * A3ClientApp. The loop ends after 30 seconds even if no reply comes. A3LogonClientConnection
 * builds the logon and logoff messages on top of A3Connection.
 */
using System;
using System.Net.Sockets; 

using FrameWork;

namespace A3Bridge {
	public class A3ClientApp  
	{
		private static String TAG = "A3ClientApp";

		public NetAddress serverAddress;
		/// <summary>
		/// Stays as it is until a reply is accepted. After a timed-out exchange, GetAnswer returns
		/// the previous answer, or this text if no answer has come yet.
		/// </summary>
		protected String m_strAnswer = "No Answer";

		public A3ClientApp(NetAddress aAddress) 
		{
			serverAddress = aAddress;
		}

		/// <summary>
		/// Blocks the calling thread for up to about 30 seconds. The connection id becomes the
		/// client id of the new A3Connection. The logged answer is whatever HandleStringMsg stored
		/// during the call.
		/// </summary>
		public void ExecuteCommand(int nConnectionId, String strMsg, NetAddress aNetAddress)
		{
			Logger.Debug(TAG, $"ExecuteCommand: {strMsg},{aNetAddress}"); 

			A3SingleClient pClient = new A3SingleClient(serverAddress, this, nConnectionId);
			pClient.ExecuteCommand(strMsg,aNetAddress);

			Logger.Debug(TAG, "Answer: " + m_strAnswer );
		}

		public void HandleStringMsg(string strAnswer)
		{
			Logger.Debug(TAG, "HandleStringMsg: " + strAnswer);
			m_strAnswer = strAnswer;
		}

		public string GetAnswer()
		{
			return m_strAnswer;
		}

	}

	/// <summary>
	/// Links A3SingleClient to one A3Connection and turns connection events into OnConnected,
	/// OnIdReceived and HandleStringMsg calls on its owner. m_pConnection stays null until
	/// CreateConnection runs, so before that IsConnected returns false and Send drops messages.
	/// </summary>
	public class A3ClientClient 
	{
		private static string TAG = "A3ClientClient";
		private A3SingleClient m_pClientApp;

		private NetAddress m_aNetAddr;

		private A3Connection m_pConnection;

		private int nClientId;

		public A3ClientClient(NetAddress aAddress, int nConnectionId, A3SingleClient pClientApp)
		{
			m_aNetAddr = aAddress;
			m_pClientApp = pClientApp;
			nClientId = nConnectionId;
		}

		public void CreateConnection()
		{
			LogonData aLogonData = new LogonData();
			m_pConnection = new A3Connection(m_aNetAddr, aLogonData, nClientId);
			// The handlers are attached before Create, so a connect or ID event raised while the
			// connection is being created still reaches the owner.
			m_pConnection.OnLobbyConnect += new ConnectEventHandler(OnConnectHdl);

			m_pConnection.MyYourIDHandler += new A3Connection.OnMineYourId(YourIdReceived);
			m_pConnection.OnA3StringMsg += new A3Connection.OnStringMsg(m_pConnection_OnA3StringMsg);

			m_pConnection.Create();
		}

		void m_pConnection_OnA3StringMsg(A3SocketsMessage aA3SMSG)
		{
			HandleStringMsg(aA3SMSG);
		}


		public void YourIdReceived()
		{
			m_pClientApp.OnIdReceived();
		}

		public Boolean IsConnected()
		{
			if (m_pConnection != null)
				return m_pConnection.IsConnected;
			else
				return false;
		}

		public void CloseConnection()
		{
			if (m_pConnection != null)
				m_pConnection.LogOff();
		}

		private void ChatReceived(A3SocketsMessage rMsg)
		{
			Logger.Debug(TAG, "Chat received");
			CBChatStreamData chatMsg = new CBChatStreamData (rMsg);
		}

		private void IdReceived(YourIdData rYourIdData)
		{
			m_pClientApp.OnIdReceived();
		}
		// ConnectEventHandler
		private void OnConnectHdl(System.Object sender, ConnectArgs e)
		{
			m_pClientApp.OnConnected();
		}



		/// <summary>
		/// Returns the server-assigned id, or ConnectId.NONE (0) while there is no connection or no
		/// id yet.
		/// </summary>
		private int GetNId()
		{
			if (m_pConnection!=null && m_pConnection.m_nId!=0)
				return m_pConnection.m_nId;
			else
				return (int)ConnectId.NONE;
		}

		private void SendValidatedMessage(int n, Boolean bValidatedMsg)
		{
		}

		public void Send(A3SocketsMessage rMsg)
		{
			// Replaces the addressing the message was built with. The sender becomes the own id,
			// which is 0 before an ID arrives, and the receiver becomes the server (1).
			rMsg.Address(GetNId(), (int)ConnectId.SERVER);

			if (m_pConnection!=null)
				m_pConnection.Send(rMsg);
		}

		private void HandleStringMsg(A3SocketsMessage rMsg)
		{
			DataBuffer pData = rMsg.GetPDataBuf();

			Logger.Debug(TAG, $"length receving msg = {pData.GetLogicalSize()}");

			// Rewinds first so the read starts at the beginning of the payload, wherever the
			// buffer was left; only the first string is read.
			pData.Rewind();
			string strAnswer = pData.ReadString();

			m_pClientApp.HandleStringMsg(strAnswer);
		}

	}

	public class A3ClientSideConnection : A3Connection
	{
		public A3ClientSideConnection(NetAddress aAddress,
			LogonData aLogData,
			int nConnectionId)
			: base (aAddress, aLogData, nConnectionId) 
		{
		}
	}


	public class A3LogonClientConnection : A3ClientSideConnection
	{

		public A3LogonClientConnection(NetAddress aAddress,
			LogonData aLogonData,
			int nConnectionId)
			: base(aAddress, aLogonData, nConnectionId) 
		{

		}

		/// <summary>
		/// On connect the crypt key becomes the table entry at the version's index; sender and args
		/// are not used.
		/// </summary>
		protected override void OnConnected(Object sender, ConnectArgs e)
		{
			m_nCryptKey = glNCryptKeyArr[(int)Settings.aVersion.GetNCryptIndex()];
		}

		public override void DoLogon(AuthenticationData rAD)
		{
			m_strName = rAD.UID;
			m_strPassword = rAD.PWD;
			m_nLoginMode = rAD.m_nMode;

			LogonData logonData = new LogonData(m_strName, m_strPassword, m_nLoginMode);
			logonData.FillCheckSum();

			A3SocketsMessage logonSMSG = new A3SocketsMessage();

			logonData.GetA3SocketsMessage(logonSMSG);

			logonSMSG.SetIdReceiver((int)ConnectId.SERVER);	// set to receiver ID to server ID 1
			logonSMSG.SetIdSender((int)ConnectId.NONE);		// current ID = NONE = 0

			Send(logonSMSG);

		}

		public override void LogOff()
		{

			// Without a server-assigned id nothing is sent, so a logoff before the ID arrives
			// sends no message.
			if (m_bIdReceived)
			{
				A3SocketsMessage logoffMsg = new A3SocketsMessage(SocketsMessageType.LOGOFF, m_nId, (int)ConnectId.SERVER);
				Send(logoffMsg);
			} 

		}

	}

	/// <summary>
	/// Steps through IDLE, CONNECT, WAITCONNECT, LOGON, SEND1, SEND2, LOGOFF, STOP and DISPOSE.
	/// PeriodicWorkHdl acts on CONNECT, SEND1 and the last three states. OnConnected, OnIdReceived
	/// and HandleStringMsg move WAITCONNECT, LOGON and SEND2 onward.
	/// </summary>
	public class A3SingleClient
	{
		private static String TAG = "A3SingleClient";

		public const int A3STATE_IDLE = 0;
		public const int A3STATE_CONNECT = 1;
		public const int A3STATE_WAITCONNECT = 2;
		public const int A3STATE_LOGON = 3;
		public const int A3STATE_SEND1 = 4;
		public const int A3STATE_SEND2 = 5;
		public const int A3STATE_LOGOFF = 6;
		public const int A3STATE_STOP = 7;
		public const int A3STATE_DISPOSE = 8;

		public const int A3CLIENT_STRINGMSG = 500;

		/// <summary>
		/// Static, so one guard covers every A3SingleClient. While any instance's tick runs, ticks
		/// of all instances are skipped, not queued.
		/// </summary>
		private static bool bRecursive = false;
		private static readonly object s_guardLock = new object();

		/// <summary>
		/// Changed from the caller's loop, the timer thread and connection callbacks.
		/// </summary>
		private int m_nState = A3STATE_IDLE;
		private bool m_bStop = false;
		private NetAddress m_aNetAddress;
		private String m_strMsg;
		private A3ClientApp m_pClientApp;

		private A3ClientClient m_pClient;
		private System.Threading.Timer m_timerPeriodic;



		/// <summary>
		/// The timer first fires 100 ms after construction and then every 300 ms. Its ticks do
		/// nothing while the state is IDLE, so work starts only when ExecuteCommand sets CONNECT.
		/// </summary>
		public A3SingleClient(NetAddress aAddress, A3ClientApp pClientApp, int nConnectionId)
		{
			m_pClient = new A3ClientClient(aAddress, nConnectionId, this);
			m_pClientApp = pClientApp;

			// start periodic work
			m_timerPeriodic = new System.Threading.Timer(PeriodicWorkHdl, null, TimeSpan.FromMilliseconds(100),
				TimeSpan.FromMilliseconds(300));
		}

		/// <summary>
		/// Creates a connection only when none is connected, and returns true only in that case.
		/// </summary>
		private bool DoLogOn()
		{
			if (!m_pClient.IsConnected())
			{
				m_pClient.CreateConnection();
				return true;
			}

			return false;
		}

		private bool DoLogOff()
		{
			Logger.Debug(TAG, "Do Logoff");

			m_pClient.CloseConnection();
			return true;
		}

		/// <summary>
		/// Ticks from the calling thread every 250 ms until DISPOSE sets m_bStop or 30000 ms of
		/// TickCount pass. The timer is then disposed and true is returned, so the result does not
		/// tell success from timeout.
		/// </summary>
		public bool ExecuteCommand(String strMsg, NetAddress aNetAddress)
		{
			m_aNetAddress = aNetAddress;
			m_strMsg = strMsg;

			m_nState = A3STATE_CONNECT;     // start connect-Sequence

			long startTime = Environment.TickCount;
			while (!m_bStop)
			{
				System.Threading.Thread.Sleep(250);
				PeriodicWorkHdl(null);

//				if we get stuck in the loop for 30 seconds we also break out and call it a day
				if (Environment.TickCount - startTime > 30000)
					m_bStop = true;
			}
			m_timerPeriodic.Dispose();

			return true;
		}

		////////////////////////////////////////////////////////////////////////////////////////
		/*
		*	phase handling
		*/

		//////////////////////////////////////////////////////////////////////////////////////////
		public void PeriodicWorkHdl(System.Object o)
		{
			lock (s_guardLock)
			{
				if (bRecursive)
					return;

				bRecursive = true;
			}

			// States with no case here do nothing on a tick: IDLE, WAITCONNECT, LOGON, SEND2, and
			// 9 after DISPOSE. They wait for a callback or for the loop to end.
			switch (m_nState)
			{
				case A3STATE_CONNECT:
					Logger.Debug(TAG, "Connecting...");
					// Set before DoLogOn so the next tick does not connect again. A connect event
					// raised during creation then finds WAITCONNECT and moves on to LOGON.
					m_nState = A3STATE_WAITCONNECT;
					DoLogOn();
					break;
				case A3STATE_SEND1:
					// A3ClientClient.Send replaces these addresses with the own id as sender and
					// the server as receiver.
					A3SocketsMessage stringMsg = new A3SocketsMessage(SocketsMessageType.A3CLIENT, (int)ConnectId.SERVER, (int)ConnectId.NONE);
					stringMsg.SetUserType(A3CLIENT_STRINGMSG);
					DataBuffer pBuffer = stringMsg.GetPDataBuf();

					Logger.Debug(TAG, "Sending Msg: " + m_strMsg);
					Logger.Debug(TAG, $"Address Msg: {m_aNetAddress.GetIPAdress()}");

					// The payload holds the message string and then the address, and the receiver
					// must read them in that order.
					pBuffer.WriteString(m_strMsg);
					m_aNetAddress.WriteToDataBuffer(pBuffer);

					// Switched before sending, so a reply that arrives before Send returns already
					// finds SEND2 and is accepted.
					m_nState = A3STATE_SEND2;
					m_pClient.Send(stringMsg);
					break;
				case A3STATE_LOGOFF:
					DoLogOff();
					// After LOGOFF, three ticks step the state from 6 to 7, 8 and 9. Only the
					// DISPOSE tick sets m_bStop, which ends the loop.
					m_nState++;
					break;
				case A3STATE_STOP:
					Logger.Debug(TAG, "Stop");
					m_nState++;
					break;
				case A3STATE_DISPOSE:
					Logger.Debug(TAG, "Dispose");
					m_bStop = true;
					m_nState++;
					break;
			}

			lock (s_guardLock)
			{
				bRecursive = false;
			}
		}

		public void HandleStringMsg(String strMsg)
		{
			Logger.Debug(TAG, "Response received: " + strMsg);

			// Replies of 10 characters or fewer, and replies in any other state, are only logged.
			// A 10-character reply, for example, leaves the state at SEND2 until the 30 second
			// limit.
			if (m_nState == A3STATE_SEND2 && strMsg.Length > 10)
			{
				m_pClientApp.HandleStringMsg(strMsg);
				Logger.Debug(TAG, "Initiate logoff");
				m_nState = A3STATE_LOGOFF;
			}
		}

		////////////////////////////////////////////////////
		/*
		*  Events
		*/////////////////////////////////////////////////////

		public void OnConnected() 
		{
			// Only the first connect event while waiting advances the sequence; repeated or late
			// events have no effect.
			if (m_nState == A3STATE_WAITCONNECT)
			{
				Logger.Debug(TAG, "Connected");
				m_nState = A3STATE_LOGON;
			}
		}

		public void OnIdReceived() 
		{
			if (m_nState == A3STATE_LOGON)
			{
				Logger.Debug(TAG, "ID Received");
				m_nState = A3STATE_SEND1;
			}
		}

		private bool ValidateMsg(String strMsg)
		{
			return true;
		}

	}
}
