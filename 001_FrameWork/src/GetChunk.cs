/*
 * Describes a chunk request and writes it as four bytes (version, flags, audio format, video
 * format), then four strings (category, author, product, publishing point), then two ints (time,
 * duration). There is no matching read method. The static constants name media types and formats
 * for these fields.
 */
namespace FrameWork
{
    public class GetChunk
    {
        /// <summary>
        /// The media type values are distinct bits, so they can be combined.
        /// </summary>
        public static readonly byte MEDIATYPE_NONE  = 0x00;
        public static readonly byte MEDIATYPE_AUDIO = 0x01;
        public static readonly byte MEDIATYPE_VIDEO = 0x02;
        public static readonly byte MEDIATYPE_ACTION = 0x04;

        public static readonly byte AUDIOFORMAT_NONE    = 0x00;
        public static readonly byte AUDIOFORMAT_WAV    = 0x01;
        public static readonly byte AUDIOFORMAT_MP3    = 0x02;

        public static readonly byte VIDEOFORMAT_NONE    = 0x00;

        public byte m_bVersion;
        public byte m_bFlags;
        public byte m_bAudioFormat;
        public byte m_bVideoFormat;
        public string m_strCategory = "";
        public string m_strAuthor   = "";
        public string m_strProduct  = "";
        public string m_strPubPoint = "";
        public int    m_nTime;
        public int    m_nDuration;

        public void WriteToDataBuffer(DataBuffer rBuf)
        {

            rBuf.WriteByte(m_bVersion);
            rBuf.WriteByte(m_bFlags); ;
            rBuf.WriteByte(m_bAudioFormat);
            rBuf.WriteByte(m_bVideoFormat);

            rBuf.WriteString(m_strCategory);
            rBuf.WriteString(m_strAuthor);
            rBuf.WriteString(m_strProduct);
            rBuf.WriteString(m_strPubPoint);
            rBuf.WriteInt(m_nTime);
            rBuf.WriteInt(m_nDuration);
        }
    }
}
