using System;

namespace FrameWork
{
    /// <summary>
    /// One published entry, serialized exactly as its CBPubPointData.
    /// </summary>
    public class MediaServerUrl
    {
		public CBPubPointData m_aPubPointData;
		public MediaServerUrl()
	    {
	    }

		public void WriteToDataBuffer(DataBuffer rBuf)
		{
			// m_aPubPointData is never created here, so it must be assigned before writing or
			// reading.
			m_aPubPointData.WriteToDataBuffer(rBuf);
		}
		public Boolean ReadFromDataBuffer(DataBuffer rBuf)
		{
			m_aPubPointData.ReadFromDataBuffer(rBuf);

			return true;
		}
	}
}
