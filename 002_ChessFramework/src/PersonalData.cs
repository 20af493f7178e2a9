/*
 * Holds a player's profile and reads or writes it through a DataBuffer. The profile holds names,
 * notes, title, URL, nation, membership date, an optional picture, evaluation results and rank.
 * Both directions use one field order: six strings, the nation code, the picture size and bytes,
 * the date, the evaluation results and the compressed rank. A change to one method must therefore
 * be mirrored in the other. The geo coordinates are kept in memory only and are never written.
 */
using System;

using FrameWork; 

namespace ChessFrameWork
{
    public class PersonalData
    {
        private String m_strNickName = "";
        private String m_strFirstName = "";
        private String m_strLastName = "";
        private String m_strNotes = "";
        private String m_strTitle = "";
        private String m_strUrl = "";

        private CBNation m_aNation = new CBNation();
        private GeoCoordinates m_aGeo = new GeoCoordinates();

        private CBDate m_dateMemberSince = new CBDate();

        /// <summary>
        /// Picture bytes and their size, filled only by ReadFromDataBuffer.
        /// </summary>
        private byte[] m_pPicData;
        private int m_nPicSize;

        private EvaluationResults m_aEvaluationResults = new EvaluationResults();

        private CPlayerRank m_aRank = new CPlayerRank();
        public PersonalData()
        {
        }

        public String GetStrNickName()
        {
            return m_strNickName;
        }

        public void SetStrNickName(string rStrNickName)
        {
            m_strNickName = rStrNickName;
        }

        public String GetStrFirstName()
        {
            return m_strFirstName;
        }

        public void SetStrFirstName(string rStrFirstName)
        {
            m_strFirstName = rStrFirstName;
        }

        public String GetStrLastName()
        {
            return m_strLastName;
        }

        public void SetStrLastName(string rStrLastName)
        {
            m_strLastName = rStrLastName;
        }

        public String GetStrNotes()
        {
            return m_strNotes;
        }

        public void SetStrNotes(string rStrNotes)
        {
            m_strNotes = rStrNotes;
        }

        public String GetStrTitle()
        {
            return m_strTitle;
        }

        public void SetStrTitle(string rStrTitle)
        {
            m_strTitle = rStrTitle;
        }

        public CBNation GetNation()
        {
            return m_aNation;
        }

        public void SetNation(CBNation rNation)
        {
            m_aNation = rNation;
        }

        public GeoCoordinates GetGeoCoords()
        {
            return m_aGeo;
        }

        public void SetGeoCoords(GeoCoordinates aGeo)
        {
            m_aGeo = aGeo;
        }

        public String GetStrUrl()
        {
            return m_strUrl;
        }

        public void SetStrUrl(string rStrUrl)
        {
            m_strUrl = rStrUrl;
        }

        public CBDate GetMemberSince()
        {
            return m_dateMemberSince;
        }

        public void SetMemberSince(CBDate aDate)
        {
            m_dateMemberSince = aDate;
        }

        public EvaluationResults GetEvaluationResults()
        {
            return m_aEvaluationResults;
        }
        public void SetEvaluationResults(EvaluationResults r)
        {
            m_aEvaluationResults = r;
        }

        public CPlayerRank GetRank()
        {
            return m_aRank;
        }

        public void SetRank(CPlayerRank rRank)
        {
            m_aRank = rRank;
        }

        public bool ReadFromDataBuffer(DataBuffer rBuf)
        {
            rBuf.ReadString(ref m_strNickName, 50);
            rBuf.ReadString(ref m_strFirstName, 40);
            rBuf.ReadString(ref m_strLastName, 40);
            rBuf.ReadString(ref m_strNotes, 400);
            rBuf.ReadString(ref m_strTitle, 300);
            rBuf.ReadString(ref m_strUrl, 100);

            // The nation travels as an int code, the same value GetCode supplies when writing.
            m_aNation = new CBNation(rBuf.ReadInt());

            bool bRet = true;

            m_nPicSize = rBuf.ReadInt();

            // A size of 0, or of 163840 (160 × 1024) or more, reads no picture bytes and leaves
            // m_pPicData as it was. A size of 2048, for example, reads exactly 2048 bytes.
            if(m_nPicSize < 160*1024 && m_nPicSize > 0)
            {
                m_pPicData = new byte[m_nPicSize];
                bRet = rBuf.ReadData(m_pPicData, (UInt64)m_nPicSize);
            }

            // If the picture bytes cannot be read, the date, evaluation results and rank are
            // skipped and false is returned; otherwise the result is true.
            if (bRet)
            {
                m_dateMemberSince = rBuf.ReadCBDate();

                m_aEvaluationResults.ReadFromDataBuffer(rBuf);

                // The rank arrives as one packed int and is expanded by CreateFromCompressed,
                // matching GetNCompressed on write.
                int nCompRank = rBuf.ReadInt32();
                m_aRank.CreateFromCompressed(nCompRank);
            }

            return bRet;
        }

        public void WriteToDataBuffer(DataBuffer rBuf)
        {
            rBuf.WriteString(m_strNickName);
            rBuf.WriteString(m_strFirstName);
            rBuf.WriteString(m_strLastName);
            rBuf.WriteString(m_strNotes);
            rBuf.WriteString(m_strTitle);
            rBuf.WriteString(m_strUrl);

            rBuf.WriteInt(m_aNation.GetCode());

            // Without picture data in range, a size of 0 is written and no bytes follow, which the
            // reader treats as no picture.
            if (m_pPicData != null && m_nPicSize > 0 && m_nPicSize < 160 * 1024)
            {
                rBuf.WriteInt(m_nPicSize);
                rBuf.WriteData(m_pPicData, m_nPicSize);
            }
            else
            {
                rBuf.WriteInt(0);
            }

            rBuf.WriteCBDate(m_dateMemberSince);

            m_aEvaluationResults.WriteToDataBuffer(rBuf);

            rBuf.WriteInt32(m_aRank.GetNCompressed());
        }

        public  byte[] GetPicData()
        {
            // Returns the internal array itself, so changes to it alter this profile's picture.
            // The result is null when no picture has been read.
            return m_pPicData;
        }
    } 
}
