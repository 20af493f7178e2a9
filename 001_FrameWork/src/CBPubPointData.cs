/*
 * Extends PubPointData with a viewed-seconds counter and its own buffer layout. The read order
 * mirrors the write order field by field, including shorts for flags and bandwidth caps.
 * GetDurationImage maps viewing progress against the duration to an image name.
 */
namespace FrameWork
{
    public class CBPubPointData : PubPointData
    {
        public float m_fSecondsViewed;
        public override void WriteToDataBuffer(DataBuffer rBuf)
        {
            rBuf.WriteString(m_strServer); // server address
            rBuf.WriteString(m_strPubPoint); // name of chunked streaming point 
            rBuf.WriteInt(m_nDurationMinutes); // duration in minutes
            rBuf.WriteShort(m_nFlags); // flags
            rBuf.WriteInt(m_nLanguage); // language chosen
            rBuf.WriteInt(m_nKibitzCosts);
            rBuf.WriteShort(m_nBandwidthCaps);
            rBuf.WriteInt(m_nMinimumRank);
            rBuf.WriteInt(m_nMaxPlayers);
            rBuf.WriteInt(m_nReserved);
            rBuf.WriteString(m_strAuthor);
            rBuf.WriteInt(m_nTimeUnit);
        }

        public override bool ReadFromDataBuffer(DataBuffer rBuf)
        {
            // The extra arguments 200, 100 and 100 go to DataBuffer.ReadString with the string
            // fields. The method returns true whatever was read.
            rBuf.ReadString(ref m_strServer, 200);
            rBuf.ReadString(ref m_strPubPoint, 100);
            m_nDurationMinutes = rBuf.ReadInt();
            m_nFlags = rBuf.ReadShort();
            m_nLanguage = rBuf.ReadInt();
            m_nKibitzCosts = rBuf.ReadInt();
            m_nBandwidthCaps = rBuf.ReadShort();
            m_nMinimumRank = rBuf.ReadInt();
            m_nMaxPlayers = rBuf.ReadInt();
            m_nReserved = rBuf.ReadInt();
            rBuf.ReadString(ref m_strAuthor, 100);
            m_nTimeUnit = rBuf.ReadInt();
            return true;
        }

        public string GetDurationImage()
        {
            string strDurationImage = "full.png";
            // Thresholds are quarters of the duration in seconds. With m_nDurationMinutes = 20
            // (1200 s), 0 gives full100.png, 250 gives full75.png, 500 gives full50.png and 800
            // gives full25.png. Anything of 900 or more falls through to full.png.
            if (m_fSecondsViewed == 0.0f)
            {
                strDurationImage = "full100.png";
            }
            else if (m_fSecondsViewed < m_nDurationMinutes * 60.0f / 4 )
            {
                strDurationImage = "full75.png";
            }
            else if (m_fSecondsViewed < m_nDurationMinutes * 60.0f / 2)
            {
                strDurationImage = "full50.png";
            }
            else if (m_fSecondsViewed < (m_nDurationMinutes * 60.0f / 4) * 3)
            {
                strDurationImage = "full25.png";
            }
            return strDurationImage;
        }

    }
}
