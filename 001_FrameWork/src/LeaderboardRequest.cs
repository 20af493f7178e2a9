/*
 * Describes a leaderboard query, by user or by location, at a level from global to city, and
 * copies it to or from a DataBuffer. Writer and reader share one order, which differs from the
 * declaration order: level, type, sub-type, user, the nested GeoCoordinates, max items, state,
 * city.
 */
using System;

namespace FrameWork
{
    public class LeaderboardRequest
    {
        public enum LBRequestType
        {
            LBRequestType_None = 0,
            LBRequestType_User = 1,
            LBRequestType_Geo = 2
        }
        public enum LBRequestLevel
        {
            LBRequestLevel_None = 0,
            LBRequestLevel_Global = 1,
            LBRequestLevel_Continental = 2,
            LBRequestLevel_Country = 3,
            LBRequestLevel_State = 4,
            LBRequestLevel_City = 5,
        }

        public LBRequestType m_eType;    //type user/geo
        public LBRequestLevel m_eLevel;  //country/state...

        public int m_nSubType = 0;       //exact # of who lvl

        public String m_strUser = "";
        /// <summary>
        /// Set at construction, so the nested write and read need no null check. It starts at zero
        /// coordinates with the default country.
        /// </summary>
        public GeoCoordinates m_aGeo = new GeoCoordinates();

        public String m_strState = "";
        public String m_strCity = "";

        public int m_nMaxItems = 0;

        public LeaderboardRequest()
        {

        }
        public void WriteToDataBuffer(DataBuffer rBuf)
        {
            rBuf.WriteInt((int)m_eLevel);
            rBuf.WriteInt((int)m_eType);
            rBuf.WriteInt(m_nSubType);
            rBuf.WriteString(m_strUser);
            m_aGeo.WriteToDataBuffer(rBuf);
            rBuf.WriteInt(m_nMaxItems);
            rBuf.WriteString(m_strState);
            rBuf.WriteString(m_strCity);
        }
        public void ReadFromDataBuffer(DataBuffer rBuf)
        {
            // Enum casts accept any integer, so unknown level or type values are stored as they
            // are. The range result of the nested geo read is ignored.
            m_eLevel = (LBRequestLevel)rBuf.ReadInt();
            m_eType = (LBRequestType)rBuf.ReadInt();
            m_nSubType = rBuf.ReadInt();
            m_strUser = rBuf.ReadString();
            m_aGeo.ReadFromDataBuffer(rBuf);
            m_nMaxItems = rBuf.ReadInt();
            m_strState = rBuf.ReadString();
            m_strCity = rBuf.ReadString();
        }
    }
}
