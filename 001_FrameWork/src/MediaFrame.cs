/*
 * Reads a media frame from a DataBuffer: time stamp, type, a byte count and then that many bytes,
 * which are appended to m_pData.
 */
using System.Collections.Generic;
using System.IO;

namespace FrameWork
{
    public class MediaFrame
    {
	    public List<byte> m_pData = new List<byte>();
	    public int m_nTimeStamp;
	    public MediaFrameType m_eType;
	    public virtual void ReadFromDataBuffer(DataBuffer rBuf)
	    {
		    m_nTimeStamp = rBuf.ReadInt();
		    m_eType = (MediaFrameType) rBuf.ReadInt();
		    int n = rBuf.ReadInt();
		    // A count larger than the buffer's logical size throws InvalidDataException before any
		    // byte is read.
		    if (n > rBuf.GetLogicalSize())
			    throw new InvalidDataException("Frame length exceeds buffer size.");
		    for (int i = 0; i < n; i++)
			    m_pData.Add(rBuf.ReadByte());
	    }
    }
}
