/*
 * Holds a player's profile: identity, contact details, a password with a change flag, rank,
 * gender, rating and flags. It fills the profile from a socket message payload. The message
 * constructor rewinds the buffer and hands it to the virtual ReadFromDataBuffer, which reads
 * strings and ints in one fixed order and unpacks packed ints. GetSocketsMessage goes the other
 * way through the virtual WriteToDataBuffer, so a subclass that overrides both controls the wire
 * layout. Most fields can be reached both through Get/Set method pairs and through properties that
 * share the same backing fields.
 */
using System;
using System.Text.RegularExpressions;
namespace FrameWork
{
    public class CBPlayerData : shortFlags, IDataBufferSerializable
    {
        /// <summary>
        /// Built once from EmailRegexStr. Because that is a const, its value is already fixed when
        /// this static field is initialized, even though it is declared below.
        /// </summary>
        public static readonly Regex EmailRegex = new Regex(EmailRegexStr);
        // email regex checks user@domain.top-level-domain
        public const string EmailRegexStr = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";

        protected string m_sUserId = "";
        protected GeoCoordinates m_aGeoCoords = new GeoCoordinates();
        protected string m_sFirstName = "";
        protected string m_sLastName = "";
        protected string m_sEmail = "";
        protected string m_sURL = "";
        protected string m_sPassword = "";
        protected string m_sPasswordHint = "";
        protected CBDate m_aBirthday = new CBDate();
        protected string m_sFreeText = "";
        protected CBGuid m_aGuid = new CBGuid();
        protected ConnectionQuality m_aConnQuality = new ConnectionQuality(0);

        protected CPlayerRank m_aRank = new CPlayerRank();
        /// <summary>
        /// Set by the PWD setter only when the password really changes. Nothing here clears it, so
        /// a caller resets it through PWDChanged after handling the change.
        /// </summary>
        bool m_bPWDChanged;

        protected int m_eType;
        protected int m_nRating;
        protected PlayerGender m_eGender;
        protected int m_eStatus;

        public CBPlayerData()
        {
            m_nRating = default;
            m_eGender = PlayerGender.PG_UNKNOWN;
            m_eType = default;
            m_eStatus = default;
            m_aBirthday = new CBDate(0);
            // Each default-constructed player gets a GUID from CBGuid.SCreateFromHardware instead
            // of the empty CBGuid that the field initializer made.
            m_aGuid = CBGuid.SCreateFromHardware();
        }

        public CBPlayerData(CSocketsMessage aMsg)
        {
            m_aBirthday = new CBDate();
            // m_sFlags comes from the shortFlags base. It is zeroed here, and the read then
            // overwrites it from the packed flags/rating int.
            m_sFlags = 0;
            DataBuffer aBuf = aMsg.GetPDataBuf();
            // Field initializers have already run, so anything the read does not set keeps its
            // default. Rewinding makes the read begin at the start of the payload, wherever the
            // buffer was left.
            aBuf.Rewind();
            ReadFromDataBuffer(aBuf);
        }

        public virtual void WriteToDataBuffer(DataBuffer _pDataBuf)
        {
        }
        /// <summary>
        /// Reads in exactly this order: user id, password, hint, email, URL, type, first name, last
        /// name, gender, packed flags/rating, compressed rank. A writer must produce the same order
        /// or every later field is misread. Birthday, GUID, geo coordinates and free text are not
        /// part of this layout.
        /// </summary>
        public virtual bool ReadFromDataBuffer(DataBuffer _pDataBuf)
        {
            m_sUserId = _pDataBuf.ReadString();
            m_sPassword = _pDataBuf.ReadString();
            m_sPasswordHint = _pDataBuf.ReadString();
            m_sEmail = _pDataBuf.ReadString();
            m_sURL = _pDataBuf.ReadString();
            m_eType = _pDataBuf.ReadInt();
            m_sFirstName = _pDataBuf.ReadString();
            m_sLastName = _pDataBuf.ReadString();
            // Only the low byte of the int carries the gender; higher bits are dropped before the
            // cast.
            m_eGender = (PlayerGender)(_pDataBuf.ReadInt() & 0xFF);
            int nTemp = _pDataBuf.ReadInt();
            // The high 16 bits hold the flags and the low 16 bits the rating. For example,
            // 0x00030064 gives flags 3 and rating 100.
            m_sFlags = (short)(nTemp >> 16);
            m_nRating = nTemp & 0xFFFF;
            int nRankCompressed = _pDataBuf.ReadInt();
            // The rank travels as one int and is expanded by CPlayerRank.
            m_aRank.CreateFromCompressed(nRankCompressed);
            return false;
        }


        /// <summary>
        /// Creates the message and lets the virtual WriteToDataBuffer fill its payload, so the
        /// content depends entirely on the override.
        /// </summary>
        public CSocketsMessage GetSocketsMessage(SocketsMessageType eType)
        {
            var aMsg = new CSocketsMessage(eType);
            DataBuffer aBuf = aMsg.GetPDataBuf();
            WriteToDataBuffer(aBuf);
            return aMsg;
        }

        #region Properties
        public string UID
        {
            get
            {
                return m_sUserId;
            }
            set
            {
                m_sUserId = value;
            }
        }
        public string PWD
        {
            get
            {
                return m_sPassword;
            }
            // When the current password is empty, null and empty count as the same value, so
            // setting either changes nothing. Otherwise only an exact Equals match is ignored. For
            // example, "abc" to "abc" changes nothing, while "abc" to "" stores the empty string
            // and sets PWDChanged.
            set
            {
                if (string.IsNullOrEmpty(m_sPassword))
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        // no change
                        return;
                    }
                }
                else if (m_sPassword.Equals(value))
                {
                    // no change
                    return;
                }
                m_bPWDChanged = true;
                m_sPassword = value;
            }
        }
        public bool PWDChanged
        {
            get
            {
                return m_bPWDChanged;
            }
            set
            {
                m_bPWDChanged = value;
            }
        }
        public string PasswordHint
        {
            get
            {
                return m_sPasswordHint;
            }
            set
            {
                m_sPasswordHint = value;
            }
        }
        public CBGuid GUID
        {
            get
            {
                return m_aGuid;
            }
            set
            {
                m_aGuid = value;
            }
        }
        public CPlayerRank Rank
        {
            get
            {
                return m_aRank;
            }
            set
            {
                m_aRank = value;
            }
        }
        public PlayerGender Gender
        {
            get
            {
                return m_eGender;

            }
            set
            {
                m_eGender = value;
            }
        }
        public GeoCoordinates GeoCoords
        {
            get
            {
                return m_aGeoCoords;
            }
            set
            {
                m_aGeoCoords = value;
            }
        }
        public string GetFirstNameStr()
        {
            return m_sFirstName;
        }
        public void SetFirstName(string s)
        {
            m_sFirstName = s;
        }
        public string GetLastNameStr()
        {
            return m_sLastName;
        }
        public void SetLastName(string s)
        {
            m_sLastName = s;
        }
        public string GetEMailStr()
        {
            return m_sEmail;
        }
        public void SetEMail(string s)
        {
            m_sEmail = s;
        }
        public string GetURLStr()
        {
            return m_sURL;
        }
        public void SetURL(string s)
        {
            m_sURL = s;
        }
        /// <summary>
        /// Matches the stored email against EmailRegex. The domain may be a dotted name ending in a
        /// 2 to 4 letter suffix, or a bracketed dotted-number form.
        /// </summary>
        public bool IsValidEmail()
        {
            if (EmailRegex.IsMatch(m_sEmail))
                return true;
            return false;
        }

        /// <summary>
        /// Email, FirstName and LastName share their fields with the Get/Set method pairs above, so
        /// either route sees changes made through the other.
        /// </summary>
        public string Email
        {
            get { return m_sEmail; }
            set { m_sEmail = value; }
        }
        public string FirstName
        {
            get { return m_sFirstName; }
            set { m_sFirstName = value; }
        }
        public string LastName
        {
            get { return m_sLastName; }
            set { m_sLastName = value; }
        }
        public string FreeText
        {
            get { return m_sFreeText; }
            set { m_sFreeText = value; }
        }
        #endregion
    }
}
