/*
 * Chat payload that serializes text, display attributes, routing flags, channel, sender name and,
 * for messages to individuals, a receiver list. One constructor builds an outgoing message from
 * text and ids; the other rebuilds one from a received socket message, rewinding its data buffer
 * first. GetSocketsMessage wraps the data in a CHAT socket message. WriteToDataBuffer and
 * ReadFromDataBuffer must keep the same field order for both sides to agree.
 */
namespace FrameWork
{
	public class CBChatStreamData : CBStreamData, ISocketMessageable
	{
		private short m_eWeight;
		private short m_eReserved;
		private short m_eEmosound;
		private string m_strMsg = "";
		private COLOR m_eColName = COLOR.COL_WHITE;

		/// <summary>
		/// Text exactly "ping" sets m_eEmosound to 1, and sender CHAT_ID marks the message
		/// automatic.
		/// </summary>
		public CBChatStreamData(string rStr, int idSender, int idReceiver)
		{
			m_strMsg = rStr;
			this.Init();
			m_idSender = idSender;
			m_idReceiver = idReceiver;
			if (rStr == "ping")
			{
				this.m_eEmosound = 1;
			}
			this.IsAutomatic = (idSender == (int)Constants.CHAT_ID);
		}

		/// <summary>
		/// ReadFromDataBuffer resets both ids to NO_PLAYER, so they are copied from the socket
		/// message only after reading.
		/// </summary>
		public CBChatStreamData(CSocketsMessage rMsg)
		{
			DataBuffer d = rMsg.GetPDataBuf();
			d.Rewind();
			this.ReadFromDataBuffer(d);
			m_idSender = rMsg.GetIdSender();
			m_idReceiver = rMsg.GetIdReceiver();
		}

		public CSocketsMessage GetSocketsMessage()
		{
			CSocketsMessage a = new CSocketsMessage(SocketsMessageType.CHAT, m_idSender, m_idReceiver);
			DataBuffer d = a.GetPDataBuf();
			WriteToDataBuffer(d);
			return a;
		}

		/// <summary>
		/// Field order here is the wire format; the receiver count and list are written only when
		/// IsToIndividuals holds, which the reader checks after reading the flags.
		/// </summary>
		public override void WriteToDataBuffer(DataBuffer rDataBuf)
		{
			rDataBuf.WriteString(this.m_strMsg);
			rDataBuf.WriteShort(this.m_eWeight);
			rDataBuf.WriteShort((short)(int)this.m_eColName);
			rDataBuf.WriteShort(this.m_eReserved);
			rDataBuf.WriteShort(this.m_eEmosound);
			rDataBuf.WriteInt((int)m_nFlags);
			rDataBuf.WriteInt(this.NTotalReceivers);
			rDataBuf.WriteInt(this.m_nChannel);
			rDataBuf.WriteInt(this.m_nReserved);
			rDataBuf.WriteString(this.m_strSenderName);
			if (this.IsToIndividuals())
			{
				rDataBuf.WriteInt(this.m_arrReceivers.Count);
				for (int i = 0; i < this.m_arrReceivers.Count; i++)
				{
					rDataBuf.WriteInt(this.m_arrReceivers[i]);
				}
			}
		}

		/// <summary>
		/// ReadString gets a limit of 4096 for the text and 50 for the sender name; if the text
		/// read fails, the other fields keep their old values. Lists of 1000 or more entries are
		/// skipped without reading their ids, and ids of zero or below are dropped. Always returns
		/// true after clearing quoted, sender and receiver ids.
		/// </summary>
		public override bool ReadFromDataBuffer(DataBuffer rDataBuf)
		{
			if (rDataBuf.ReadString(ref this.m_strMsg, 4096))
			{
				this.m_eWeight = rDataBuf.ReadShort();
				this.m_eColName = (COLOR)rDataBuf.ReadShort();
				this.m_eReserved = rDataBuf.ReadShort();
				this.m_eEmosound = rDataBuf.ReadShort();
				this.m_nFlags = (CBStreamData.Flags)rDataBuf.ReadInt();
				this.NTotalReceivers = rDataBuf.ReadInt();
				this.m_nChannel = rDataBuf.ReadInt();
				this.m_nReserved = rDataBuf.ReadInt();
				rDataBuf.ReadString(ref this.m_strSenderName, 50);
				if (this.IsToIndividuals())
				{
					this.m_arrReceivers.Clear();
					int num = rDataBuf.ReadInt();
					if (num < 1000)
					{
						for (int i = 0; i < num; i++)
						{
							int num2 = rDataBuf.ReadInt();
							if (num2 > 0)
							{
								this.m_arrReceivers.Add(num2);
							}
						}
					}
				}
			}
			this.m_idQuoted = (int)Constants.NO_PLAYER;
			this.m_idSender = (int)Constants.NO_PLAYER;
			this.m_idReceiver = (int)Constants.NO_PLAYER;
			return true;
		}

		public override void Init()
		{
			this.m_eReserved = 0;
			base.Init();
		}

		public string GetMsg()
		{
			return this.m_strMsg;
		}

		public bool IsAutomatic
		{
			get { return m_nFlags.Is(CBStreamData.Flags.AUTOMATIC); }
			set
			{
				m_nFlags = m_nFlags.Set(CBStreamData.Flags.AUTOMATIC, value);
			}
		}

		/// <summary>
		/// The session id is kept as the channel number, so it shares storage with IdChannel.
		/// </summary>
		public void SetIdSession(int idSession)
		{
			this.SetNChannel(idSession);
		}

		public bool ToObservers
		{
			get { return m_nFlags.Is(CBStreamData.Flags.TO_OBSERVERS); }
			set
			{
				m_nFlags = m_nFlags.Set(CBStreamData.Flags.TO_OBSERVERS, value);
			}
		}

		public bool ToSession
		{
			get { return m_nFlags.Is(CBStreamData.Flags.TO_SESSION); }
			set
			{
				m_nFlags = m_nFlags.Set(CBStreamData.Flags.TO_SESSION, value);
			}
		}

		public int IdSender { get => this.GetIdSender(); set => this.SetIdSender(value); }

		public int IdChannel { get => this.GetNChannel(); set => this.SetNChannel(value); }

		public string MSG { get => this.m_strMsg; set => this.m_strMsg = value; }

		public int IdReceiver { get => this.GetIdReceiver(); set => this.SetIdReceiver(value); }

		/// <summary>
		/// Replaces each known [EMO_...] tag with a single character; text without "[EMO" comes
		/// back unchanged, and unknown tags stay as written.
		/// </summary>
		public static string MakeEmoji(string strMsg)
		{
			string strResult = strMsg;
			if (strResult.Contains("[EMO"))
			{
				strResult = strResult.Replace("[EMO_HAPPY]", "\uE415");
				strResult = strResult.Replace("[EMO_WINK]", "\uE405");
				strResult = strResult.Replace("[EMO_SAD]", "\uE058");
				strResult = strResult.Replace("[EMO_ANGRY]", "\uE407");
				strResult = strResult.Replace("[EMO_SUPRISED]", "\uE107");
				strResult = strResult.Replace("[EMO_HUG]", "\uE056");
				strResult = strResult.Replace("[EMO_KISS]", "\uE003");
				strResult = strResult.Replace("[EMO_QUESTION]", "\uE336");
				strResult = strResult.Replace("[EMO_LOL]", "\uE057");
				strResult = strResult.Replace("[EMO_SLEEP]", "\uE13C");
				strResult = strResult.Replace("[EMO_UNFAIR]", "\uE11A");
				strResult = strResult.Replace("[EMO_SLAP]", "\uE32E");
			}
			return strResult;
		}
	}
}
