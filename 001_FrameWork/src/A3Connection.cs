/*
 * Client connection that logs on to a server over the A3 socket protocol and answers keep-alive
 * traffic. When the base connection reports a connect, OnConnected sends a LOGON message built
 * from the stored LogonData. ConnectHdl instead logs on through DoLogon with a bridge name made
 * from the connection index, then sets the code key. Incoming messages go through HandleMessage,
 * which routes alive requests, alive replies and id broadcasts to private handlers and passes
 * every other type to the OnA3StringMsg event. A3SocketsMessage does the wire framing: it encrypts
 * the message id with the connection key, then uses id plus key for at most 50 following bytes.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using static FrameWork.LogonData;

namespace FrameWork
{
	public class A3Connection : LogonClientConnection
	{
		public delegate void OnMineYourId();
		public delegate void OnStringMsg(A3SocketsMessage aA3SMSG);

		public event OnMineYourId MyYourIDHandler;
		public event OnStringMsg OnA3StringMsg;

		protected bool m_bConnected;

		protected bool m_bInReceive;

		protected bool m_bInSend;

		/// <summary>
		/// Alive requests with no reply yet; HandleIAmAliveMessage sets it back to zero. Volatile,
		/// so reads see writes from other threads without a lock.
		/// </summary>
		protected volatile int m_nUnAnsweredAlives;

		protected bool m_bIsServer;

		protected bool m_bOwnsSocket;


		protected CBGuid m_aGuid;


		/// <summary>
		/// Tick value that HandleIAmAliveMessage subtracts from the current Environment.TickCount
		/// to get a round trip.
		/// </summary>
		protected volatile uint m_nSendAliveTick;

		/// <summary>
		/// Running sum and count of measured round trips, so the average ping is m_nAlivePingSum /
		/// m_nAlivePingCnt; replies after 40 and 60 ticks give 100 / 2 = 50.
		/// </summary>
		protected volatile uint m_nAlivePingSum;

		protected volatile uint m_nAlivePingCnt;

		protected volatile uint m_nLastAlivePing;

		protected volatile int m_nInUse;

		protected volatile int m_bBadA3Connection;

		protected long m_nMsgRecvCnt;

		protected long m_nMsgSendCnt;

		protected long m_nRecursiveDepth;

		/// <summary>
		/// Set by the first ARE_YOU_ALIVE message, whose receiver id then becomes this connection's
		/// id.
		/// </summary>
		protected bool m_bIdReceived;

		/// <summary>
		/// Index given by the creator; ConnectHdl appends it to the bridge user name, so index 3
		/// logs on as A3BRIDGE3.
		/// </summary>
		protected int m_nConnectId;

		public LogonData m_pLogonData = new LogonData();

		private const string TAG = "A3Connection";

		/// <summary>
		/// Stores address, logon data and connection index, replacing the default LogonData, and
		/// sets the crypt key field to a fixed initial value.
		/// </summary>
		public A3Connection(NetAddress aAddress, LogonData pLogonData, int nConnectionId)
		{
			this.m_nConnectId = nConnectionId;
			this.m_pLogonData = pLogonData;
			this.m_netAddr = aAddress;
			this.m_nCryptKey = 109839178;
		}

		public override void OnYourIdReceived()
		{
		}

		protected override void OnConnected(object sender, ConnectArgs e)
		{
			this.Logon();
			base.OnConnected(sender, e);
		}


		/// <summary>
		/// Version sent with every logon: logon and online protocol versions from Constants, zero
		/// sub-versions, branch 1, plus a fixed crypt index and default crypt key.
		/// </summary>
		public override VersionCode GetPVersionCode()
		{
			VersionCode aVersionCode = new VersionCode((short)Constants.LOGON_PROTOCOL_VERSION, (short)0/*SubMajor*/, (short)0/*SubMinor*/, 1/*default branch*/, (short)Constants.ONLINE_PROTOCOL_VERSION);
			aVersionCode.SetNCryptIndex(11);
			aVersionCode.SetNDefaultCryptKey(1366997033);
			return aVersionCode;
		}

		public override void IdReceived(YourIdData aYourId)
		{
			MyYourIDHandler?.Invoke();
		}

		/// <summary>
		/// Reads the id payload, adopts the id and crypt key it carries for later traffic, then
		/// raises MyYourIDHandler through IdReceived.
		/// </summary>
		public override void HandleYourIdMsg(CSocketsMessage rMsg)
		{

			YourIdData aYourId = new YourIdData(rMsg);
			this.m_nId = aYourId.m_nId;
			this.SetCodeKey(aYourId.m_nCryptKey);

			IdReceived(aYourId);
		}

		/// <summary>
		/// Takes four bytes from the system cryptographic generator and reduces them modulo
		/// Int32.MaxValue, so the cast to int is never negative and the result lies in 0 to
		/// 2147483646; bytes reading as 4294967295 give 4294967295 % 2147483647 = 1.
		/// </summary>
		public int GenerateCodeKey()
		{
			byte[] arrBytes = new byte[4];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(arrBytes);
			}
			return (int)(BitConverter.ToUInt32(arrBytes, 0) % (uint)Int32.MaxValue);
		}

		/// <summary>
		/// Records credentials and mode on the connection, builds a fresh LogonData with checksum
		/// and version code, and sends it from PLAYER0_ID to OLP_SERVER; m_pLogonData is left
		/// untouched.
		/// </summary>
		public override void DoLogon(AuthenticationData rAD)
		{
			m_strName = rAD.UID;
			m_strPassword = rAD.PWD;
			m_nLoginMode = rAD.m_nMode;
			LogonData aLD = new LogonData(m_strName, m_strPassword, m_nLoginMode);
			aLD.FillCheckSum();
			aLD.m_aVersionCode = GetPVersionCode();
			A3SocketsMessage aMsg = new A3SocketsMessage();
			aLD.GetA3SocketsMessage(aMsg);
			aMsg.SetIdReceiver((int)Constants.OLP_SERVER);
			aMsg.SetIdSender((int)Constants.PLAYER0_ID);
			Send(aMsg);
		}

		public void Logon()
		{
			m_pLogonData.m_aVersionCode = GetPVersionCode();
			m_pLogonData.FillCheckSum();
			CSocketsMessage aMsg = new A3SocketsMessage(SocketsMessageType.LOGON,
														(int)Constants.OLP_SERVER,
														(int)Constants.PLAYER0_ID);
			m_pLogonData.GetSocketsMessage(aMsg);
			// The constructor above takes sender before receiver, so it set OLP_SERVER as sender;
			// these setters put the server back as receiver and PLAYER0_ID as sender.
			aMsg.SetIdReceiver((int)Constants.OLP_SERVER);
			aMsg.SetIdSender((int)Constants.PLAYER0_ID);
			Send(aMsg);
		}

		public override void OnInvalidPassword()
		{
		}

		/// <summary>
		/// Expects an A3SocketsMessage, the type CreateNewSocketMessage produces. Alive and id
		/// types are handled here and return true; any other type is logged, offered to
		/// OnA3StringMsg subscribers and returns false.
		/// </summary>
		protected override bool HandleMessage(CSocketsMessage rMsg)
		{
			bool bIsHandled = true;
			A3SocketsMessage aA3SocketMsg = rMsg as A3SocketsMessage;
			switch ((SocketsMessageType)aA3SocketMsg.GetSType())
			{
				case SocketsMessageType.IAMALIVE:
					HandleIAmAliveMessage(rMsg);
					break;
				case SocketsMessageType.ARE_YOU_ALIVE:
					HandleAreYouAliveMessage(rMsg);
					break;
				case SocketsMessageType.BROADCAST_YOUR_ID:
					HandleYourIdMsg(rMsg);
					break;

				default:
					Logger.Debug(TAG, $"MessageType: {aA3SocketMsg.GetSType()}");
					if (OnA3StringMsg != null)
					{
						OnA3StringMsg(aA3SocketMsg);
					}
					bIsHandled = false;
					break;
			};

			return bIsHandled;

		}

		/// <summary>
		/// Reply to an alive request: clears the unanswered count and records the round trip, e.g.
		/// sent at tick 1000 and answered at 1040 gives 40, added to the sum and count.
		/// </summary>
		private void HandleIAmAliveMessage(CSocketsMessage rMsg)
		{
			m_nUnAnsweredAlives = 0;
			m_nLastAlivePing = (uint)System.Math.Abs(System.Environment.TickCount - m_nSendAliveTick);
			m_nAlivePingSum += m_nLastAlivePing;
			m_nAlivePingCnt++;

		}

		/// <summary>
		/// Answers with IAMALIVE sent from this connection's id back to the requester; only the
		/// first request fixes that id.
		/// </summary>
		private void HandleAreYouAliveMessage(CSocketsMessage rMsg)
		{
			A3SocketsMessage a3Msg = rMsg as A3SocketsMessage;
			if (!m_bIdReceived)
			{
				m_bIdReceived = true;
				m_nId = a3Msg.GetIdReceiver();
			}

			Send(new A3SocketsMessage(SocketsMessageType.IAMALIVE, m_nId, rMsg.GetIdSender()));
		}

		public override CSocketsMessage CreateNewSocketMessage()
		{
			CSocketsMessage rMsg = new A3SocketsMessage();
			return rMsg;
		}

		/// <summary>
		/// Connects through CallConnect, logs on as the bridge user for this index in normal mode,
		/// then sets the code key to the same default key that GetPVersionCode reports.
		/// </summary>
		public override
		void ConnectHdl(object sender, ConnectArgs e)
		{
			CallConnect(sender, e);
			Logger.Debug(TAG, $"Connect as A3BRIDGE{m_nConnectId}");
			AuthenticationData authData = new AuthenticationData("A3BRIDGE" + m_nConnectId, "<PASSWORD>", "");
			authData.m_nMode = (int)Constants.LOG_NORMAL;
			DoLogon(authData);
			VersionCode aVersionCode = new VersionCode((short)1801, 1, 6, 0, (short)Constants.ONLINE_PROTOCOL_VERSION);
			aVersionCode.SetNCryptIndex(11);
			uint dwCryptKey = 1366997033;
			SetCodeKey((int)dwCryptKey);
		}
	}

	/// <summary>
	/// Socket message with the A3 header: encrypted 4-byte id, then header size, check byte, type,
	/// user type, hop count, sender, receiver and value, then the payload.
	/// </summary>
	public class A3SocketsMessage : CSocketsMessage
	{
		private byte m_btCheckValue;
		private Int16 m_nHopCnt;

		public A3SocketsMessage()
		{
		}

		public A3SocketsMessage(SocketsMessageType eType, int nIdSender = (int)Constants.PLAYER1_ID, int nIdReceiver = (int)Constants.PLAYER0_ID) : base(eType, nIdSender, nIdReceiver)
		{
		}

		/// <summary>
		/// Returns 0 on success or a negative code: -1 too short for a header, -2 too large or a
		/// payload length that does not fit, -3 header size out of range or longer than this
		/// class's, -4 check byte mismatch.
		/// </summary>
		public override int ConstructFromReceiveBuf(DataBuffer rReceiveBuf, int nCryptKey)
		{
			if (rReceiveBuf.GetLogicalSize() < GetMinimalHeaderSize())
			{
				return -1;
			}
			if (rReceiveBuf.GetLogicalSize() > MAX_SOCKETSMESSAGE_LOGICALSIZE)
			{
				return -2;
			}

			int msgLogSize = rReceiveBuf.GetLogicalSize();
			rReceiveBuf.Rewind();
			A3Crypter a3c = new A3Crypter(nCryptKey);
			uint l = rReceiveBuf.ReadUnsigned();
			m_iMsgId = a3c.DecryptUnsigned(l);
			long l2 = m_iMsgId;
			// Each message id gives a different key for the rest of the frame; key 5 and id 100
			// re-key with 105.
			a3c.SetKey((int)(l2 + nCryptKey));

			// At most 50 bytes after the id are decrypted: a 30-byte frame decrypts 26, a 200-byte
			// frame 50.
			int nRemaining = 50 < (msgLogSize - 4) ? 50 : (msgLogSize - 4);
			byte[] bytes = new byte[nRemaining];
			for (int i = 0; i < nRemaining; i++)
			{
				bytes[i] = rReceiveBuf.GetByte(8 + i);
			}
			a3c.DecryptData(ref bytes, nRemaining);
			rReceiveBuf.SetData(bytes, 8, nRemaining);

			int headerSize = rReceiveBuf.ReadBYTE();
			m_btHeaderSize = (byte)headerSize;
			if (headerSize > 60 || headerSize < GetMinimalHeaderSize())
			{
				return -3;
			}

			m_btCheckValue = rReceiveBuf.ReadBYTE();
			m_eType = rReceiveBuf.ReadShort();
			m_eUserType = rReceiveBuf.ReadShort();
			m_nHopCnt = rReceiveBuf.ReadShort();
			m_idSender = rReceiveBuf.ReadInt();
			m_idReceiver = rReceiveBuf.ReadInt();
			m_iVal = rReceiveBuf.ReadInt();

			// The check byte is recomputed from the fields just read, including m_btHeaderSize
			// stored above, and must equal the transmitted one.
			if (GetHeaderCheckValue() != m_btCheckValue)
			{
				return -4;
			}

			// A longer header is skipped past but still rejected with -3; otherwise, if the
			// position has not passed the frame end, an int length and that many payload bytes
			// follow.
			if (headerSize > GetHeaderSize())
			{
				rReceiveBuf.SetPos((int)rReceiveBuf.GetPosition() + headerSize - GetHeaderSize());
				return -3;
			}
			else if ((int)rReceiveBuf.GetPosition() <= msgLogSize)
			{
				/// there is data
				m_DataBuffer = new DataBuffer();
				int nDataLength = rReceiveBuf.ReadInt();
				int nAvailable = msgLogSize - (int)rReceiveBuf.GetPosition();
				// Rejecting a negative length or one above the bytes left keeps the copy loop
				// inside the frame.
				if (nDataLength < 0 || nDataLength > nAvailable)
				{
					return -2;
				}
				m_DataBuffer.SetLogicalSize(nDataLength);

				for (int i = 0; i < nDataLength; i++)
				{
					m_DataBuffer.WriteByte(rReceiveBuf.ReadByte());
				}
			}
			return 0;
		}

		/// <summary>
		/// Writes the same layout ConstructFromReceiveBuf reads, then encrypts in place up to 50
		/// bytes after the id with key id plus connection key. Always returns true.
		/// </summary>
		public override bool FillSendBuf(DataBuffer rSendBuf, int nCryptKey)
		{
			// Set before the check value is computed, since GetHeaderCheckValue includes it.
			m_btHeaderSize = GetHeaderSize();
			rSendBuf.Rewind();
			A3Crypter a3c = new A3Crypter(nCryptKey);

			uint lCrypted = a3c.CryptUnsigned(m_iMsgId);
			rSendBuf.WriteUnsigned(lCrypted);
			long l2 = m_iMsgId;
			a3c.SetKey((int)(l2 + nCryptKey));

			rSendBuf.WriteBYTE(GetHeaderSize());
			rSendBuf.WriteBYTE(GetHeaderCheckValue());
			rSendBuf.WriteShort(m_eType);
			rSendBuf.WriteShort(m_eUserType);
			rSendBuf.WriteShort(m_nHopCnt);
			rSendBuf.WriteInt(m_idSender);
			rSendBuf.WriteInt(m_idReceiver);
			rSendBuf.WriteInt(m_iVal);

			rSendBuf.WriteBuffer(m_DataBuffer);
			int nRemaining = 50;
			if (rSendBuf.GetLogicalSize() - 4 < 50)
			{
				nRemaining = rSendBuf.GetLogicalSize() - 4;
			}
			byte[] bytes = rSendBuf.GetPBuffer();
			int beg = rSendBuf.GetPLogicalBufStart() + 4;
			var bytesB = new byte[nRemaining];
			var bytesC = new byte[nRemaining];
			for (int i = 0; i < nRemaining; i++)
			{
				bytesB[i] = bytes[i + beg];
				bytesC[i] = bytes[i + beg];
			}
			a3c.CryptData(ref bytesB, nRemaining);

			var bytesD = new byte[nRemaining];

			for (int idx = 0; idx < nRemaining; idx++)
			{
				bytesD[idx] = bytesB[idx];
			}
			a3c.DecryptData(ref bytesD, nRemaining);

			rSendBuf.SetData(bytesB, beg, nRemaining);

			return true;
		}

		/// <summary>
		/// Sums receiver, sender, id, type, user type and header size as a long, multiplies by 13,
		/// keeps the low byte and hashes it with a key-0 crypter; a sum of 20 gives 260 &amp; 255 =
		/// 4 before hashing.
		/// </summary>
		protected override byte GetHeaderCheckValue()
		{
			byte btCheckValue = (byte)((13 * (m_idReceiver + m_idSender + (long)m_iMsgId + m_eType + m_eUserType + m_btHeaderSize)) & 255);
			A3Crypter a3c = new A3Crypter(0);
			btCheckValue = a3c.HashByte(btCheckValue);
			return btCheckValue;
		}
	}
}
