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
			// m_aPubPointData is not created by the constructor, so it must be assigned before
			// writing; reading creates it when absent.
			m_aPubPointData.WriteToDataBuffer(rBuf);
		}
		public Boolean ReadFromDataBuffer(DataBuffer rBuf)
		{
			if (m_aPubPointData == null)
				m_aPubPointData = new CBPubPointData();
			m_aPubPointData.ReadFromDataBuffer(rBuf);

			return true;
		}
	}
}
