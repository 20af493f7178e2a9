/*
 * Writes a streaming request to a DataBuffer as its flags int followed by the publishing point
 * string.
 */
using System;

namespace FrameWork
{
    public class PrepareStreaming
    {
	    public int m_dwFlags;
	    public String m_strPubPoint;
	    public void WriteToDataBuffer(DataBuffer rBuf)
	    {
		    rBuf.WriteInt(m_dwFlags);
		    rBuf.WriteString(m_strPubPoint);
	    }
    }
}
