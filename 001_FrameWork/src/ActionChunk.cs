/*
 * Deserializes an action chunk from a DataBuffer. It reads a publishing-point string, then an int
 * count, then that many ActionFrame records in sequence, appending each to m_vecFrames.
 */
using System.Collections.Generic;

namespace FrameWork
{
    public class ActionChunk
    {
        public string m_strPubPoint = "";
        public List<ActionFrame> m_vecFrames = new List<ActionFrame>();

        public void ReadFromDataBuffer(DataBuffer rBuf)
        {
            m_strPubPoint = rBuf.ReadString();

            int nCount = rBuf.ReadInt();
            for (int i = 0; i < nCount; i++)
            {
                ActionFrame rFrame = new ActionFrame();
                rFrame.ReadFromDataBuffer(rBuf);

                m_vecFrames.Add(rFrame);
            }
        }
    }
}
