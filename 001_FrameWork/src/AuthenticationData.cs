/*
 * Holds login credentials and client settings and serializes them into a DataBuffer as a
 * SocketMessageable message. The default constructor sets up a guest login with a GUID from
 * CBGuid's hardware source and the UTF-8 flag. The credential constructor chains to it and
 * switches to normal mode. WriteToDataBuffer emits username, password, hint, mode, code page,
 * language id and flags. ReadFromDataBuffer reads username, password, hint and mode, then one more
 * int into m_nReserved.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace FrameWork
{
    public class AuthenticationData : SocketMessageable
    {
        public int m_nMode;
        private String m_strUsername = "";
        private String m_strPassword = "";
        private String m_strHint = "";
        private int m_codePage;
        private int m_lid;
        private AuthFlags m_flags;

        private int m_nReserved;

        private CBGuid m_aGuid = new CBGuid();
            
        protected bool m_bPlayMode;

        protected LoginMode m_aLoginMode;

        /// <summary>
        /// Bit flags sent as the single last byte of the written message.
        /// </summary>
        private enum AuthFlags
        {
            NONE        = 0x00,
            UTF8        = 0x01,
            MANIPULATED = 0x02
        }

        public AuthenticationData()
        {
            m_nMode = LogonData.LOGINMODE_GUEST;
            m_strUsername = "Guest";
            m_strPassword = "";
            m_aGuid = CBGuid.SCreateFromHardware();
            m_flags = AuthFlags.UTF8;
            m_codePage = 0; // default code page
        }

        public AuthenticationData(string strUserName, string strPassword, string strHint = "") : this()
        {
            m_nMode = LogonData.LOGINMODE_NORMAL;
            m_strUsername = strUserName;
            m_strPassword = strPassword;
            m_strHint = strHint;
        }

        public override void WriteToDataBuffer(DataBuffer _pDataBuf)
        {
            _pDataBuf.WriteString(m_strUsername, Encoding.UTF8);
            _pDataBuf.WriteString(m_strPassword, Encoding.UTF8);
            // Unlike username and password, the hint uses the buffer's default encoding.
            _pDataBuf.WriteString(m_strHint);
            _pDataBuf.WriteInt(m_nMode);
            // Code page and language id are narrowed to 16 and 8 bits, and higher bits are
            // dropped: a code page of 65001 fits, but 70000 becomes 4464.
            _pDataBuf.WriteUShort((ushort)m_codePage);
            _pDataBuf.WriteByte((byte)m_lid);
            _pDataBuf.WriteByte((byte)m_flags);
        }

        public override bool ReadFromDataBuffer(DataBuffer _pDataBuf)
        {
            m_strUsername = _pDataBuf.ReadStringSafe(Encoding.UTF8);
            m_strPassword = _pDataBuf.ReadStringSafe(Encoding.UTF8);
            m_strHint = _pDataBuf.ReadString();
            m_nMode = _pDataBuf.ReadInt();
            m_nReserved = _pDataBuf.ReadInt();
            return true;
        }

        public void SetLoginMode(LoginMode aLoginMode)
        {
            m_aLoginMode = aLoginMode;
        }

        /// <summary>
        /// Returns the login mode stored by SetLoginMode, not the PlayMode flag.
        /// </summary>
        public LoginMode GetPlayMode()
        {
            return m_aLoginMode;
        }

        public bool PlayMode
        {
            get => m_bPlayMode;
            set => m_bPlayMode = value;
        }

        public string UID
        {
            get => m_strUsername;
            set => m_strUsername = value;
        }

        public string PWD
        {
            get => m_strPassword;
            set => m_strPassword = value;
        }

        public string Hint
        {
            get => m_strHint;
            set => m_strHint = value;
        }

        public CBGuid GUID
        {
            get => m_aGuid;
            set => m_aGuid = value;
        }
    }
}
