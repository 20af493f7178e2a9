/*
 * Holds the description of one publishing point and converts it to and from a DataBuffer.
 * WriteToDataBuffer and ReadFromDataBuffer handle the same fifteen fields in the same order, so
 * the two must change together. The remaining protected fields, such as the device names and video
 * settings, are neither written nor read here. The flag helpers test single bits of m_nFlags, and
 * the duration helpers format m_nDurationMinutes for display.
 */
using System;

namespace FrameWork
{
    public class PubPointData
    {
	    /// <summary>
	    /// Bit flags combined in the short m_nFlags. Each is a single bit, and the highest, 0x1000,
	    /// still fits in a short.
	    /// </summary>
	    public enum PUBPOINT_FLAGS
	    {
            VIDEO = 0x0001,						//PUBPOINT_INFO_HAS_VIDEO
            AUDIO = 0x0002,						//PUBPOINT_INFO_HAS_AUDIO
		    MIDI = 0x0004,						//PUBPOINT_INFO_HAS_MIDI
		    GAME = 0x0008,						//PUBPOINT_INFO_IS_GAME
		    SAVE = 0x0010,						//PUBPOINT_INFO_ON_DISK
		    LIVE = 0x0020,						//PUBPOINT_INFO_IS_LIVE
		    ONLINE = 0x0040,					//PUBPOINT_INFO_ONLINE		 
		    TWOSTAGE = 0x0080,					//PUBPOINT_INFO_TWO_STAGE	
		    WRAPPER = 0x0100,					//PUBPOINT_INFO_WRAPPER		
		    HTTP = 0x0200,						//PUBPOINT_INFO_IS_HTTP
		    EXTENCODER = 0x0400,				//PUBPOINT_INFO_EXTERNAL_ENCODER
		    PRIVATE = 0x0800,
		    TWITCH = 0x1000,
	    }

	    public String m_strServer = "";
	    public String m_strPubPoint = "";
	    public int m_nDurationMinutes;
	    public String m_strTitle = "";
	    public String m_strAuthor = "";
	    protected String m_strHTTPPath = "";
	    protected String m_strDescription = "";
	    protected short m_nFlags;
	    protected int m_nLanguage;
	    protected int m_nKibitzCosts;
	    protected short m_nBandwidthCaps;
	    protected int m_nMinimumRank;
	    protected int m_nMaxPlayers;
	    protected int m_nReserved;
	    protected int m_nTimeUnit;
	    protected String m_strAudioDevice = "";		 
	    protected String m_strVideoDevice = "";
	    protected int m_nVideoImageSharpness;				
	    protected bool m_bPreview;							
	    protected int m_nMaxFrameRate;
	    protected int m_nKeyFrameDistance;
	    protected int m_nVideoWidth;						
	    protected int m_nVideoHeight;						
	    protected int m_nAccessed;

        /// <summary>
        /// Fields go out in a fixed order: server, publishing point, duration, flags, language,
        /// costs, bandwidth caps, minimum rank, maximum players, reserved, HTTP path, time unit,
        /// title, description and author. Ints and shorts are written at their own widths, so
        /// changing a field's type changes the layout.
        /// </summary>
        public virtual void WriteToDataBuffer(DataBuffer rBuf)
        {
            rBuf.WriteString(m_strServer);
            rBuf.WriteString(m_strPubPoint);
            rBuf.WriteInt(m_nDurationMinutes);
            rBuf.WriteShort(m_nFlags);
            rBuf.WriteInt(m_nLanguage);
            rBuf.WriteInt(m_nKibitzCosts);
            rBuf.WriteShort(m_nBandwidthCaps);
            rBuf.WriteInt(m_nMinimumRank);
            rBuf.WriteInt(m_nMaxPlayers);
            rBuf.WriteInt(m_nReserved);
            rBuf.WriteString(m_strHTTPPath);
            rBuf.WriteInt(m_nTimeUnit);
            rBuf.WriteString(m_strTitle);
            rBuf.WriteString(m_strDescription);
            rBuf.WriteString(m_strAuthor);
        }

        /// <summary>
        /// Reads the fields in the order WriteToDataBuffer writes them, passing a limit of 1024 for
        /// each string except the author, which gets 80. Always returns true, since no result of
        /// the reads is checked here.
        /// </summary>
        public virtual bool ReadFromDataBuffer(DataBuffer rBuf)
        {
            rBuf.ReadString(ref m_strServer, 1024);
            rBuf.ReadString(ref m_strPubPoint, 1024);
            m_nDurationMinutes = rBuf.ReadInt();
            m_nFlags = rBuf.ReadShort();
            m_nLanguage = rBuf.ReadInt();
            m_nKibitzCosts = rBuf.ReadInt();
            m_nBandwidthCaps = rBuf.ReadShort();
            m_nMinimumRank = rBuf.ReadInt();
            m_nMaxPlayers = rBuf.ReadInt();
            m_nReserved = rBuf.ReadInt();
            rBuf.ReadString(ref m_strHTTPPath, 1024);
            m_nTimeUnit = rBuf.ReadInt();
            rBuf.ReadString(ref m_strTitle, 1024);
            rBuf.ReadString(ref m_strDescription, 1024);
            rBuf.ReadString(ref m_strAuthor, 80);
            return true;
        }

	    /// <summary>
	    /// True when the HTTP bit is set; IsTwitch tests the TWITCH bit the same way.
	    /// </summary>
	    public bool IsHTTPStream()
	    {
		    return (this.m_nFlags & (short) PUBPOINT_FLAGS.HTTP) != 0;
	    }

	    public bool IsTwitch()
	    {
		    return (this.m_nFlags & (short) PUBPOINT_FLAGS.TWITCH) != 0;
	    }

	    /// <summary>
	    /// Returns the raw number, with no unit or padding.
	    /// </summary>
	    public String GetDurationStr()
	    {
		    return this.m_nDurationMinutes.ToString();
	    }

	    /// <summary>
	    /// Splits the value into hours, minutes and seconds by 3600 and 60, padding only the
	    /// seconds to two digits. For example, 3725 gives "1:2:05", and zero or a negative value
	    /// gives an empty string.
	    /// </summary>
	    public String GetTimeDurationStr()
	    {
		    string strResult = "";
		    if (this.m_nDurationMinutes <= 0)
			    return strResult;

		    string strHoure = (this.m_nDurationMinutes / 3600).ToString();
		    string strMinute = ((this.m_nDurationMinutes % 3600) / 60).ToString();
		    string strSecond = (this.m_nDurationMinutes % 60).ToString();
		    while (strSecond.Length < 2)
			    strSecond = "0" + strSecond;
		    strResult = strHoure + ":" + strMinute + ":" + strSecond ;

		    return strResult;

	    }
    }
}
