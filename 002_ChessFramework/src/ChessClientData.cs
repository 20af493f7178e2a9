/*
 * Extends the base client data with a rating, a FIDE title, a status, geographic coordinates, a
 * 16-bit flag word and an Elo rating. WriteToDataBuffer and ReadFromDataBuffer first handle the
 * base fields and then these fields in a fixed order, with the Elo rating inside a sized block.
 * Flag bits 1, 2 and 4 hold the payment, engine and premium settings. ApplyClientDataChange
 * extends the base handling with rating updates. m_eGender is not part of the serialized data.
 */
using FrameWork;

namespace ChessFrameWork
{
    public class ChessClientData : ClientData
    {
        public PlayerGender m_eGender;

        public ChessClientData()
        {
                m_aGeoCoords = new GeoCoordinates();
                m_aEloRating = new EloRating();
        }

        public override void WriteToDataBuffer(DataBuffer rBuf)
        {
            base.WriteToDataBuffer(rBuf);

            rBuf.WriteInt(m_iRating);
            rBuf.WriteInt(m_eFIDETitle);
            rBuf.WriteInt(m_eStatus);
            m_aGeoCoords.WriteToDataBuffer(rBuf);
            rBuf.WriteShort(m_sFlags);
            rBuf.WriteShort(m_nReserved);
            // The Elo rating sits in a sized block, so both sides agree on where it ends.
            rBuf.BeginSizedWrite();
            m_aEloRating.WriteToDataBuffer(rBuf);
            rBuf.EndSizedWrite();
        }


        public override bool ReadFromDataBuffer(DataBuffer rBuf)
        {
            // A failed base read stops here, before any field of this class is touched.
            if (!base.ReadFromDataBuffer(rBuf))
                return false;

            m_iRating	    = rBuf.ReadInt();
            m_eFIDETitle	    = rBuf.ReadInt();
            m_eStatus	    = rBuf.ReadInt();

            m_aGeoCoords.ReadFromDataBuffer(rBuf);
            m_sFlags		= rBuf.ReadShort();
            m_nReserved		= rBuf.ReadShort();
            rBuf.BeginSizedRead();
            m_aEloRating.ReadFromDataBuffer(rBuf);
            rBuf.EndSizedRead();
            return true;
        }
        public string GetUserIdStr()
        {
            return GetName();
        }

        public virtual void SetUserId(string s)
        {
            m_strName=s;
        }

        public string GetEngineStr()
        {
            return GetText();
        }

        public void SetEngine(string s)
        {
            SetText (s);
        }

        public CBNCode GetCountry()
        {
            return m_aGeoCoords.GetCountry();
        }
        public void SetCountry(int n)
        {
            m_aGeoCoords.SetCountry(n);
        }
        public void SetGeoCoordinates(GeoCoordinates rGC) {m_aGeoCoords=rGC;}

        public virtual GeoCoordinates GetGeoCoordinates() { return GetRGeoCoordinates();}

        public GeoCoordinates GetRGeoCoordinates()
        {
            return m_aGeoCoords;
        }
        public PlayerGender GetGender()
        {return m_eGender;}

        public void SetGender(PlayerGender n)
        {m_eGender = n;}

        public int GetRating()
        {return m_iRating;}

        public void SetRating(int n)
        { m_iRating = n; }

        public int GetFIDETitle()
        { return m_eFIDETitle; }

        public void SetFIDETitle(int n)
        { m_eFIDETitle = n; }

        public EloRating GetEloRating()
        {
            return m_aEloRating;
        }
        private void SetEloRating(EloRating rRating)
        {m_aEloRating = rRating;}


        public void SetCanReceivePayments(bool b)
        { SETFLAGS(1,b);}
        public bool CanReceivePayments()
        { return ISFLAGS(1);}
        public void SetEngineAllowed(bool b)
        { SETFLAGS(2, b); }
        public bool GetEngineAllowed()
        { return ISFLAGS(2); }
        public void SetIsPremiumAccount(bool b)
        { SETFLAGS(4, b); }
        public bool GetIsPremiumAccount()
        { return ISFLAGS(4); }

        /// <summary>
        /// Sets or clears one bit: flags 5 with engine allowed (2) set become 7, and then clearing
        /// payments (1) gives 6.
        /// </summary>
        private void SETFLAGS(short n,bool boo)
        {if(boo)m_sFlags|=n;else m_sFlags &= ((short)(~n));}
        private bool ISFLAGS(short n)
        {if ((m_sFlags & n) != 0)return true; return false;}
        /// <summary>
        /// Uses only the low 4 bits of the compressed rank: 0x23 gives rank type 3.
        /// </summary>
        public int GetNRank() { return new  CPlayerRank((PlayerRankType) (m_nRankCompressed & 0xF))
                .m_nRank; }

        public override bool ApplyClientDataChange(ClientDataChange rCDC)
        {
            bool bClientDataChanged = base.ApplyClientDataChange(rCDC);
            // A change whose first value is 1 carries the new rating in the low 16 bits of the
            // second value: 0x00010640 sets the rating to 0x640, which is 1600.
            if (rCDC.IsValue1() && rCDC.GetNVal1() == 1)
            {
                SetRating(rCDC.GetNVal2() & 65535);
                bClientDataChanged = true;
            }
            return bClientDataChanged;
        }
        /// <summary>
        /// Same bit logic as SETFLAGS and ISFLAGS, made available to subclasses.
        /// </summary>
        protected void SETFLAGShort(short n, bool boo) { if (boo) m_sFlags |= n; else m_sFlags &= ((short)(~n)); }
        protected bool ISFLAGShort(short n) { if ((m_sFlags & n) != 0) return true; return false; }

        public int m_iRating { get; set; }
        public int m_eFIDETitle { get; set; }
        public short m_sFlags { get; set; }
        public short m_nReserved { get; set; }
        public GeoCoordinates m_aGeoCoords { get; set; }
        public EloRating m_aEloRating { get; set; }
    }
}
