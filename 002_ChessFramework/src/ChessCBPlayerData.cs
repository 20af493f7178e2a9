/*
 * Extends the base player data with a FIDE title, a second password, Elo ratings and evaluation
 * results. An instance is built empty with a hardware GUID and rank limits 1 to 5, copied field by
 * field from a ChessPlayerItem's data, read from a socket message, or assembled from a
 * ChessClientData. WriteToDataBuffer and ReadFromDataBuffer share one field order. The read checks
 * lengths and ranges and returns false at the first bad field, leaving the fields read so far
 * already set. FillPlayerItem attaches the object to a player item.
 */
using FrameWork;

namespace ChessFrameWork
{
    public class ChessCBPlayerData : CBPlayerData
    {
        public int m_eFIDETitle;
        public string   m_sPassword2="";
        public EloRating m_aEloRating = new EloRating();
        public EvaluationResults m_aEvaluationResults = new EvaluationResults();

        public ChessCBPlayerData()
        {
            m_eFIDETitle            = 0;
            m_nRating               = 0;
            Gender                  = 0;
            m_eType                 = 0;
            m_eStatus               = 0;
                        m_aRank                 = new CPlayerRank(0);
            m_aBirthday             = new CBDate(0);
            GUID  = CBGuid.SCreateFromHardware();
            SetDefaultRankLimits();
        }
        /// <summary>
        /// The cast throws InvalidCastException if the item's data is not a ChessCBPlayerData; the
        /// CBDate created first is then replaced by the source's birthday.
        /// </summary>
        public ChessCBPlayerData(ChessPlayerItem pPlayerItem) : base()
        {
            m_aBirthday      = new CBDate();
            var pData   = (ChessCBPlayerData ) pPlayerItem.m_aData;
            m_sUserId = pData.m_sUserId;
            m_eType = pData.m_eType;
            m_nRating = pData.m_nRating;
            Gender = pData.Gender;
            m_eFIDETitle = pData.m_eFIDETitle;
                        m_aRank = pData.m_aRank;
            GeoCoords = pData.GeoCoords;
            m_sFirstName = pData.m_sFirstName;
            m_sLastName = pData.m_sLastName;
            m_sEmail = pData.m_sEmail;
            m_sURL = pData.m_sURL;
            m_sPassword = pData.m_sPassword;
            m_sPassword2 = pData.m_sPassword2;
            m_sPasswordHint = pData.m_sPasswordHint;
            m_aBirthday = pData.m_aBirthday;
            m_sFreeText = pData.m_sFreeText;
            GUID = pData.GUID;
            MinimumRank = pData.MinimumRank;
            MaximumRank = pData.MaximumRank;

            m_aConnQuality = pData.m_aConnQuality;
            m_aEloRating = pData.m_aEloRating;
            m_aEvaluationResults = pData.m_aEvaluationResults;
        }
        public void FillPlayerItem(ChessPlayerItem aPlayerItem)
        {
            // The item refers to this object itself, so later changes here are seen through the
            // item.
            aPlayerItem.m_aData=this;
            aPlayerItem.SetRank(GetRank());
            aPlayerItem.SetUserId(UID);

        }

        /// <summary>
        /// Initializes a new instance of ChessCBPlayerData from a socket message
        /// </summary>
        /// <param name="aMsg"></param>
        public ChessCBPlayerData(CSocketsMessage aMsg)
        {
            DataBuffer bb = aMsg.GetPDataBuf();
            bb.Rewind();
            if (!ReadFromDataBuffer(bb))
                throw new System.IO.InvalidDataException("Player profile message could not be read.");
        }

        /// <summary>
        /// Only identity, rating, title, location, Elo and connection quality come from the client
        /// data; the name, email and password fields keep their base defaults.
        /// </summary>
        public ChessCBPlayerData(ChessClientData pChessClientData) : base()
        {
            m_aBirthday      = new CBDate(0);
            m_sUserId             = pChessClientData.GetUserIdStr();
            Gender                  = pChessClientData.GetGender();
            m_nRating              = pChessClientData.GetRating();
            m_eFIDETitle                = pChessClientData.GetFIDETitle();
            GeoCoords               = pChessClientData.GetGeoCoordinates();
            m_aEloRating            = pChessClientData.GetEloRating();
            m_aConnQuality          = pChessClientData.GetConnQuality();
            SetDefaultRankLimits();
            CPlayerRank	rRank = new CPlayerRank();
            // The rank arrives in compressed form and is expanded before being stored.
            rRank.CreateFromCompressed(pChessClientData.GetNRankCompressed());
            SetRank(rRank);
        }

        /// <summary>
        /// The order must match ReadFromDataBuffer exactly; the empty sized block at the end keeps
        /// the readers that expect it aligned.
        /// </summary>
        public override void WriteToDataBuffer(DataBuffer _pDataBuf)	
        {
            _pDataBuf.WriteString(m_sUserId);
            _pDataBuf.WriteString(m_sPassword);
            _pDataBuf.WriteString(m_sPasswordHint);
            _pDataBuf.WriteString(m_sEmail);
            _pDataBuf.WriteString(m_sURL);
            _pDataBuf.WriteInt(m_eType);
            _pDataBuf.WriteString(m_sFirstName);
            _pDataBuf.WriteString(m_sLastName);
            _pDataBuf.WriteInt((int) m_eGender);
            _pDataBuf.WriteInt(m_nRating);
            _pDataBuf.WriteInt(m_aRank.GetNCompressed());
            _pDataBuf.WriteInt(m_eFIDETitle);
            GeoCoords.WriteToDataBuffer(_pDataBuf);
            _pDataBuf.WriteCBDate(m_aBirthday);
            _pDataBuf.WriteString(m_sFreeText);
            GUID.WriteToDataBuffer(_pDataBuf);

            _pDataBuf.WriteInt(MinimumRank);
            _pDataBuf.WriteInt(MaximumRank);
            m_aEloRating.WriteToDataBuffer(_pDataBuf);
            _pDataBuf.WriteShort(m_aConnQuality.m_nVal);
            m_aEvaluationResults.WriteToDataBuffer(_pDataBuf);

            _pDataBuf.BeginSizedWrite(); // for backward compatibility
            _pDataBuf.EndSizedWrite();
        }

        public override bool ReadFromDataBuffer(DataBuffer _pDataBuf)
        {
            // The read caps the id at 40 characters, yet an id shorter than 2 is rejected: "a"
            // fails, while "ab" passes.
            if (!_pDataBuf.ReadString(ref m_sUserId,40) || m_sUserId.Length < 2 || m_sUserId.Length >= 60)
            {
                return false;
            }
            if (!_pDataBuf.ReadString(ref m_sPassword, 30)) return false;
            if (!_pDataBuf.ReadString(ref m_sPasswordHint, 250)) return false;
            if (!_pDataBuf.ReadString(ref m_sEmail, 60)) return false;
            if (!_pDataBuf.ReadString(ref m_sURL, 80)) return false;
            m_eType = _pDataBuf.ReadInt();
            if (!_pDataBuf.ReadString(ref m_sFirstName, 32)) return false;
            if (!_pDataBuf.ReadString(ref m_sLastName, 32)) return false;
            int n = _pDataBuf.ReadInt();
            // Gender codes up to 5 pass this check.
            if (n > 5) return false;
            m_eGender = (PlayerGender)n;
            m_nRating = _pDataBuf.ReadInt();
            int nRank = _pDataBuf.ReadInt();
            m_aRank.CreateFromCompressed(nRank);
            // A decoded rank of 11 or more rejects the whole record.
            if (m_aRank.m_nRank >= 11) return false;
            m_eFIDETitle = _pDataBuf.ReadInt();
            // The FIDE title must fit in 0 to 0x7FFF.
            if (m_eFIDETitle > 0x7FFF || m_eFIDETitle < 0) return false;
            if (!GeoCoords.ReadFromDataBuffer(_pDataBuf)) return false;
            m_aBirthday = _pDataBuf.ReadCBDate();
            _pDataBuf.ReadString(ref m_sFreeText, 400);
            if (!GUID.ReadFromDataBuffer(_pDataBuf)) return false;
            MinimumRank = _pDataBuf.ReadInt();
            MaximumRank = _pDataBuf.ReadInt();
            if (!m_aEloRating.ReadFromDataBuffer(_pDataBuf)) return false;
            m_aConnQuality = new ConnectionQuality(_pDataBuf.ReadShort());
            if (!m_aEvaluationResults.ReadFromDataBuffer(_pDataBuf)) return false;
            _pDataBuf.BeginSizedRead(); // for backward compatibility
            _pDataBuf.EndSizedRead();
            return true;
        }
        /// <summary>
        /// Used by the empty and client-data constructors; UnGuest restores the same values when a
        /// limit is 0.
        /// </summary>
        private void SetDefaultRankLimits() { MinimumRank = 1; MaximumRank = 5; }
        public void SetMinimumRank(int n) { MinimumRank = n; }
        public void SetMaximumRank(int n) { MaximumRank = n; }
        public void SetRank(CPlayerRank rRank) { m_aRank = rRank; }
        public CPlayerRank GetRank() { return m_aRank; }

        public int MinimumRank { get; set; }

        public int MaximumRank { get; set; }

        /// <summary>
        /// Only zero limits are replaced: minimum 0 with maximum 3 becomes minimum 1 with maximum
        /// 3.
        /// </summary>
        public void UnGuest()
        {
            if (MaximumRank == 0) MaximumRank = 5;
            if (MinimumRank == 0) MinimumRank = 1;
        }
    }
}
