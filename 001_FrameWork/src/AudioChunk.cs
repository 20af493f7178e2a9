/*
 * Deserializes an audio chunk: publishing-point string, format int, frame count, then each
 * AudioFrame in turn. Frames are appended to m_vecFrames, so reading twice into one instance
 * accumulates frames from both reads.
 */
using System.Collections.Generic;

namespace FrameWork
{
    public class AudioChunk
    {
        public string m_strPubPoint = "";
        public int m_nFormat = GetChunk.AUDIOFORMAT_NONE;
        public List<AudioFrame> m_vecFrames = new List<AudioFrame>();

        public void ReadFromDataBuffer(DataBuffer rBuf)
        {
            m_strPubPoint = rBuf.ReadString();
            m_nFormat = rBuf.ReadInt();

            int nCount = rBuf.ReadInt();
            for (int i = 0; i < nCount; i++)
            {
                AudioFrame rFrame = new AudioFrame();
                rFrame.ReadFromDataBuffer(rBuf);

                m_vecFrames.Add(rFrame);
            }
        }
    }
}
