using System;
using System.Text;
using System.Globalization;

namespace FrameWork
{
    /// <summary>
    /// Logon data, sent by the client after connection is established
    /// </summary>
    public class LogonData
	{
		/// <summary>
		/// Login Modes
		/// </summary>		
		public const int LOGINMODE_NORMAL            = 0;    // normal login mode
		/// <summary>
		/// Mode 3 has no constant here; values are sent as plain ints.
		/// </summary>
		public const int LOGINMODE_GUEST             = 1;
		public const int LOGINMODE_PREPARE_NEWACCOUNT= 2;
        public const int LOGINMODE_PW_HINT           = 4;
        public const int LOGINMODE_PW_RESET =          5;
        public const int LOGINMODE_PROVIDER =          6;


		/// <summary>
		/// Logon Flags
		///	Use IntFlagsExt extensions for handling the flags
		///	e.g.:	bool bIsSet = IntFlagsExt.Is( m_nFlags, LOGINFLAG_SUPPRESS_CHAT);
		///			m_nFlags = IntFlagsExt.Set( m_nFlags, LOGINFLAG_SUPPRESS_CHAT, true);
		/// </summary>
		public readonly int LOGINFLAG_SUPPRESS_CHAT = 1 << 0;
		/// <summary>
		/// Set by the constructors and by Init, so new logon records send the name and password as
		/// UTF-8 unless cleared.
		/// </summary>
		public readonly int LOGINFLAG_IS_UTF8_NAME = 1 << 1;

		/// <summary>
        /// The user name
        /// </summary>
        private string m_strName = "";
        /// <summary>
        /// The user password
		/// </summary>
		private string m_strPassword = "";
		/// <summary>
        /// The m_n flags
        /// </summary>
        private int m_nFlags; // logon flags
        /// <summary>
        /// Get the version code
        /// </summary>
        public VersionCode m_aVersionCode { get; set; }
        /// <summary>
        /// The m_n login mode
        /// </summary>
        private int m_nLoginMode;
        /// <summary>
        /// The m_s language
        /// </summary>
        private ushort m_sLanguage;
        /// <summary>
        /// The m_s code page
        /// </summary>
        private ushort m_sCodePage;
        /// <summary>
        /// The client capabilities
        /// </summary>
        private long m_i64Capabilities;
        /// <summary>
        /// The m_s input language
        /// </summary>
        private ushort m_sInputLang;
        /// <summary>
        /// The m_s reserved1
        /// </summary>
        private ushort m_sReserved1;
        /// <summary>
        /// The m_n reserved2
        /// </summary>
        private int m_nReserved2;
        /// <summary>
        /// The user last name (not used)
        /// </summary>
        private string m_strUserLastName = "";
        /// <summary>
        /// system information
        /// </summary>
        private SystemData m_aSystemData = new SystemData();
        /// <summary>
        /// unique client identifier
        /// </summary>
        private CBGuid m_aGuid = new CBGuid();
        /// <summary>
        /// The m_s time zone
        /// </summary>
        private short m_sTimeZone;
        /// <summary>
        /// day light savings time or not (not used)
        /// </summary>
        private short m_sDST;
        /// <summary>
        /// The m_c check sum
        /// </summary>
        private byte[] m_cCheckSum = new byte[16];

        /// <summary>
        /// Initializes a new instance of the <see cref="LogonData" /> class.
        /// </summary>

        public LogonData()
        {
            // This constructor does not call Init, but still turns the UTF-8 flag on.
            m_aVersionCode = new VersionCode();
            m_aGuid = CBGuid.SCreateFromHardware();
			IsUTF8Name = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogonData" /> class.
        /// </summary>
        /// <param name="strName">user name for login attempt</param>
        /// <param name="strPW">user password for login attempt</param>
        /// <param name="nMode">login mode for login attempt</param>
        public LogonData(string strName, string strPW, int nMode)
        {
            // Callers such as DoLogon overwrite this after construction with their own version
            // code.
            m_aVersionCode = Settings.aVersion;
            m_strName = strName;
            m_strPassword = strPW;
            m_i64Capabilities = 0;
            m_sReserved1 = 0;
            m_nReserved2 = 0;
            m_aGuid = CBGuid.SCreateFromHardware();
            m_nLoginMode = nMode;
            // Only Dutch and German cultures map to their own language codes; every other culture,
            // including invariant, sends 0.
            string str = System.Globalization.CultureInfo.CurrentCulture.Name;
            if (str == "nl-NL" || str == "nl-BE" || str == "nl")
            {
                m_sLanguage = 0x5;
            }
            else if (str == "de-DE" || str == "de")
            {
                m_sLanguage = 0x1;
            }
            else
            {
                m_sLanguage = 0;
            }
            // Must come last: it clears the checksum, time zone and flags, then sets the UTF-8
            // flag again.
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogonData" /> class.
        /// </summary>
        /// <param name="rMsg">The r MSG.</param>
        public LogonData(CSocketsMessage rMsg)
        {
            m_aVersionCode = new VersionCode();   // its own copy: the read below must not change Settings.aVersion
            // The read order must match GetSocketsMessage field for field, or every later field is
            // misread.
            DataBuffer pBuf = rMsg.GetPDataBuf();
            pBuf.Rewind();
            // Name, password and last name are read with a limit of 50.
            pBuf.ReadString(ref m_strName, 50);
            m_aVersionCode.ReadFromDataBuffer(pBuf);
            m_aSystemData.ReadFromDataBuffer(pBuf);
            // Code page and input language are read here but never set by the other constructors,
            // so they stay 0 there.
            m_i64Capabilities = pBuf.ReadInt64();
            m_sCodePage = pBuf.ReadUShort();
            m_sInputLang = pBuf.ReadUShort();
            m_nReserved2 = pBuf.ReadInt();
            m_aGuid.ReadFromDataBuffer(pBuf);
            m_nLoginMode = pBuf.ReadInt();
            pBuf.ReadString(ref m_strPassword, 50);
            m_sLanguage = pBuf.ReadUShort();
            m_sReserved1 = pBuf.ReadUShort();
            pBuf.ReadString(ref m_strUserLastName, 50);
            m_sTimeZone = pBuf.ReadShort();
            m_sDST = pBuf.ReadShort();
            // The checksum is a fixed 16 bytes, with no length prefix.
            for (int i = 0; i < 16; i++)
            {
                m_cCheckSum[i] = pBuf.ReadByte();
            }
			// Flags are read last, so the UTF-8 flag is taken from the message rather than being
			// set as in the other constructors. Name and password were read byte per character
			// above; with the flag set they are decoded as the UTF-8 they were written in.
			m_nFlags = pBuf.ReadInt();
			if (IsUTF8Name)
			{
				m_strName = Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(m_strName));
				m_strPassword = Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(m_strPassword));
			}
			TrimUserName();
        }

        // accessors / mutators
#region accessors and mutators

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetName()
        {
            return m_strName;
        }

        /// <summary>
        /// Sets the name.
        /// </summary>
        /// <param name="strName">Name of the string.</param>
        public void SetName(string strName)
        {
            // Trims the name with TrimUserName after assignment, the same as the message
            // constructor does.
            m_strName = strName;
            TrimUserName();
        }

        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetPassword()
        {
            return m_strPassword;
        }


        /// <summary>
        /// Sets the password.
        /// </summary>
        /// <param name="strPwd">The string PWD.</param>
        private void SetPassword(string strPwd)
        {
            m_strPassword = strPwd;
        }

        /// <summary>
        /// Gets the unique.
        /// </summary>
        /// <returns>CBGuid.</returns>
        public CBGuid GetGuid()
        {
            return m_aGuid;
        }

        /// <summary>
        /// Sets the unique.
        /// </summary>
        /// <param name="guid">The unique.</param>
        private void SetGuid(CBGuid guid)
        {
            m_aGuid = guid;
        }

        /// <summary>
        /// Gets the version code.
        /// </summary>
        /// <returns>VersionCode.</returns>
        public VersionCode GetVersionCode()
        {
            return m_aVersionCode;
        }
        /// <summary>
        /// Sets the version code.
        /// </summary>
        /// <param name="r">Reference r.</param>
        private void SetVersionCode(VersionCode r)
        {
            m_aVersionCode = r;
        }

        /// <summary>
        /// Gets the system data.
        /// </summary>
        /// <returns>SystemData.</returns>
        public SystemData GetSystemData()
        {
            return m_aSystemData;
        }
        /// <summary>
        /// Sets the system data.
        /// </summary>
        /// <param name="r">Reference r.</param>
        private void SetSystemData(SystemData r)
        {
            m_aSystemData = r;
        }

        /// <summary>
        /// Gets the n capabilities.
        /// </summary>
        /// <returns>System.Int64.</returns>
        public long GetNCapabilities()
        {
            return m_i64Capabilities;
        }

        /// <summary>
        /// Gets the login mode.
        /// </summary>
        /// <returns>System.Int32.</returns>
        public int GetLoginMode()
        {
            return m_nLoginMode;
        }

        /// <summary>
        /// Sets the login mode.
        /// </summary>
        /// <param name="nLoginMode">The n login mode.</param>
        public void SetLoginMode(int nLoginMode)
        {
            m_nLoginMode = nLoginMode;
        }

        /// <summary>
        /// Gets the n language.
        /// </summary>
        /// <returns>System.UInt16.</returns>
        public ushort GetNLanguage()
        {
            return m_sLanguage;
        }

        /// <summary>
        /// Sets the n language.
        /// </summary>
        /// <param name="nLanguage">The n language.</param>
        public void SetNLanguage(ushort nLanguage)
        {
            m_sLanguage = nLanguage;
        }

        /// <summary>
        /// Gets the time zone.
        /// </summary>
        /// <returns>System.Int16.</returns>
        public short GetTimeZone()
        {
            return m_sTimeZone;
        }

        /// <summary>
        /// Sets the n time zone.
        /// </summary>
        /// <param name="sTimeZone">The s time zone.</param>
        public void SetNTimeZone(short sTimeZone)
        {
            m_sTimeZone = sTimeZone;
        }

        /// <summary>
        /// Gets the dst.
        /// </summary>
        /// <returns>System.Int16.</returns>
        public short GetDST()
        {
            return m_sDST;
        }

        /// <summary>
        /// Sets the dst.
        /// </summary>
        /// <param name="sDST">The s DST.</param>
        public void SetDST(short sDST)
        {
            m_sDST = sDST;
        }

        /// <summary>
        /// Gets the user last name.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetStrUserLastName()
        {
            return m_strUserLastName;
        }

        /// <summary>
        /// Sets the user last name.
        /// </summary>
        /// <param name="r">Reference r.</param>
        public void SetStrUserLastName(string r)
        {
            m_strUserLastName = r;
        }
#endregion



        /// <summary>
        /// Inits this instance.
        /// </summary>
        public void Init()
        {
            m_sTimeZone = 0;
            m_sDST = 0;
            for (int i = 0; i < 16; i++)
            {
                m_cCheckSum[i] = 0;
            }
            // Clears every flag, including suppress chat, before the UTF-8 flag is turned back on.
            m_nFlags = 0;
			IsUTF8Name = true;
        }

        // Client information messages
        /// <summary>
        /// Gets the sockets message.
        /// </summary>
        /// <param name="aMsg">A MSG.</param>
        public void GetSocketsMessage(CSocketsMessage aMsg)
        {
            // The A3 message type gets its own layout with no UTF-8 handling; the check must come
            // before any write.
#if A3 // the A3 message (A3Connection.cs) stays out of the build, see README
            if (aMsg is FrameWork.A3SocketsMessage)
            {
                GetA3SocketsMessage(aMsg as FrameWork.A3SocketsMessage);
                return;
            }
#endif

            aMsg.SetSType(SocketsMessageType.LOGON);
            DataBuffer pBuf = aMsg.GetPDataBuf();
			// The same flag picks the encoding for the name and the password, and it is sent in
			// m_nFlags so the reader can decode both alike.
			if (IsUTF8Name)
				pBuf.WriteString(m_strName, Encoding.UTF8);
			else
				pBuf.WriteString(m_strName);	// old behavior: Encoding.Default
			// The write order below is the wire layout that LogonData(CSocketsMessage) reads back.
			m_aVersionCode.WriteToDataBuffer(pBuf);
			m_aSystemData.WriteToDataBuffer(pBuf);
			pBuf.WriteInt64(m_i64Capabilities);
			pBuf.WriteUShort(m_sCodePage);
			pBuf.WriteUShort(m_sInputLang);
			pBuf.WriteInt(m_nReserved2);
			m_aGuid.WriteToDataBuffer(pBuf);
			pBuf.WriteInt(m_nLoginMode);
			if (IsUTF8Name)
				pBuf.WriteString(m_strPassword, Encoding.UTF8);
			else
				pBuf.WriteString(m_strPassword);	// old behavior: Encoding.Default
			pBuf.WriteUShort(m_sLanguage);
			pBuf.WriteUShort(m_sReserved1);
			// An empty string is always written for the last name, whatever the stored value is.
			string strUserLastName = "";
			pBuf.WriteString(strUserLastName);
			pBuf.WriteShort(m_sTimeZone);
			pBuf.WriteShort(m_sDST);
			// Exactly 16 bytes are written, the size of m_cCheckSum.
			pBuf.WriteData(m_cCheckSum, 16);
			pBuf.WriteInt(m_nFlags);
		}
#if A3 // the A3 message (A3Connection.cs) stays out of the build, see README
        /// <summary>
        /// Gets the a3 sockets message.
        /// </summary>
        /// <param name="aMsg">A MSG.</param>
        public void GetA3SocketsMessage(A3SocketsMessage aMsg)
        {
            aMsg.SetSType(SocketsMessageType.LOGON);
            DataBuffer pBuf = aMsg.GetPDataBuf();

			// Same field order as GetSocketsMessage, but the strings are always written with the
			// default encoding while the UTF-8 flag may still be sent as set.
			pBuf.WriteString(m_strName);	// old behaviour: Encoding.Default

			m_aVersionCode.WriteToDataBuffer(pBuf);
			m_aSystemData.WriteToDataBuffer(pBuf);
			pBuf.WriteInt64(m_i64Capabilities);
			pBuf.WriteUShort(m_sCodePage);
			pBuf.WriteUShort(m_sInputLang);
			pBuf.WriteInt(m_nReserved2);
			m_aGuid.WriteToDataBuffer(pBuf);
			pBuf.WriteInt(m_nLoginMode);

			pBuf.WriteString(m_strPassword);	// old behaviour: Encoding.Default

			pBuf.WriteUShort(m_sLanguage);
			pBuf.WriteUShort(m_sReserved1);
			string strUserLastName = "";
			pBuf.WriteString(strUserLastName);
			pBuf.WriteShort(m_sTimeZone);
			pBuf.WriteShort(m_sDST);
			pBuf.WriteData(m_cCheckSum, 16);
			pBuf.WriteInt(m_nFlags);
		}
#endif
		bool IsGuest()
		{
			return ((m_nLoginMode == LOGINMODE_GUEST) ? true : false);
		}
		bool IsValid()
		{	
			// Valid names are 1 to 59 characters long; an empty name fails.
			return ((m_strName.Length > 0) && (m_strName.Length < 60));
		}
		public override string ToString()
		{
			// The null-conditional means a null system data appends nothing after the version.
			return m_strName + " " + m_aVersionCode.ToString() + " " + m_aSystemData?.ToString();
		}
		void TrimUserName()
		{
		}

		public void FillCheckSum()
		{
		}

        public bool SuppressChat
        {
            // Chat suppression is bit 0 of m_nFlags and travels in the flags field of the logon
            // message.
            get => IntFlagsExt.Is(m_nFlags, LOGINFLAG_SUPPRESS_CHAT);
            set => m_nFlags = IntFlagsExt.Set(m_nFlags, LOGINFLAG_SUPPRESS_CHAT, value);
        }

        public bool IsUTF8Name
        {
            get => IntFlagsExt.Is(m_nFlags, LOGINFLAG_IS_UTF8_NAME);
            set => m_nFlags = IntFlagsExt.Set(m_nFlags, LOGINFLAG_IS_UTF8_NAME, value);
        }
    }
}
