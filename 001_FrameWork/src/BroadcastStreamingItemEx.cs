/*
 * Describes one streaming endpoint: a URL string plus a STREAMINGTYPE. It is written and read as
 * the string followed by the type as an int. The default constructor gives an empty URL with
 * STREAMINGTYPE_NONE.
 */
namespace FrameWork
{
 	public class BroadcastStreamingItemEx
    {
        public enum STREAMINGTYPE
        {
            /// <summary>
            /// Every non-zero member is a distinct power of two from 0x0001 to 0x4000, so the
            /// values can be combined as bits. NONE is zero.
            /// </summary>
            STREAMINGTYPE_NONE       = 0,
            STREAMINGTYPE_WMV        = 0x0001,
            STREAMINGTYPE_MP4        = 0x0002,
            STREAMINGTYPE_SMOOTHSTREAMING = 0x0004,
            STREAMINGTYPE_THUMB      = 0x0008,
            STREAMINGTYPE_META       = 0x0010,
            STREAMINGTYPE_GAMEACTIONS= 0x0020,

            STREAMINGTYPE_MPEGDASH   = 0x0040,
            STREAMINGTYPE_HLSV3      = 0x0080,
            STREAMINGTYPE_HLSV4      = 0x0100,

            STREAMINGTYPE_THUMB_BINARY = 0x0200,
            STREAMINGTYPE_AZURE_ID     = 0x0400,
            STREAMINGTYPE_RTMP         = 0x0800,
			STREAMINGTYPE_NANOCOSMOSID = 0x1000,
			STREAMINGTYPE_NANOCOSMOSNAME    = 0x2000,
            STREAMINGTYPE_URL			= 0x4000
        };
            
        public string m_strURL = "";
        public STREAMINGTYPE m_aStreamingType;

        public BroadcastStreamingItemEx()
        {
            m_aStreamingType = STREAMINGTYPE.STREAMINGTYPE_NONE;
            m_strURL = "";
        }

        public BroadcastStreamingItemEx(string strUrl, STREAMINGTYPE aType)
        {
            m_aStreamingType = aType;
            m_strURL = strUrl;

        }

        public void WriteToDataBuffer(DataBuffer aBuf)
        {
            aBuf.WriteString(m_strURL);
            aBuf.WriteInt((int)m_aStreamingType);
        }

        public void ReadFromDataBuffer(DataBuffer aBuf)
        {
            m_strURL = aBuf.ReadString();
            // The int is cast without validation, so an unknown value is kept as an unnamed enum
            // value.
            m_aStreamingType = (STREAMINGTYPE)aBuf.ReadInt();
        }

 	}
}
