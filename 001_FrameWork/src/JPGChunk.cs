/*
 * Deserializes a video chunk: publishing-point string, int count, then that many VideoFrame
 * records. Each is appended to m_vecFrames, which is not cleared first.
 */
using System.Collections.Generic;

namespace FrameWork
{
    public class JPGChunk
    {
        public string m_strPubPoint = "";
        public List<VideoFrame> m_vecFrames = new List<VideoFrame>();

        public void ReadFromDataBuffer(DataBuffer rBuf)
        {
            m_strPubPoint = rBuf.ReadString();

            int nCount = rBuf.ReadInt();
            for (int i = 0; i < nCount; i++)
            {
                VideoFrame rFrame = new VideoFrame();
                rFrame.ReadFromDataBuffer(rBuf);
                m_vecFrames.Add(rFrame);
            }
        }
    }
}
