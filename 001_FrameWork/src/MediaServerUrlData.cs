/*
 * Writes a count followed by each MediaServerUrl entry, and reads the same layout back.
 */
using System;
using System.Collections.Generic;

namespace FrameWork
{
    public class MediaServerUrlData
    {
		List<MediaServerUrl> m_listServerUrl = new List<MediaServerUrl>();

        public MediaServerUrlData()
        {
        }

		public void WriteToDataBuffer(DataBuffer rBuf)
		{
			rBuf.WriteInt(m_listServerUrl.Count);
			for (int i = 0; i < m_listServerUrl.Count; ++i)
				m_listServerUrl[i].WriteToDataBuffer(rBuf);
		}
		public Boolean ReadFromDataBuffer(DataBuffer rBuf)
		{
			// Cleared first, so a read replaces any earlier entries rather than appending to them.
			m_listServerUrl.Clear();
			int nCount = rBuf.ReadInt();
			for (int i = 0; i < nCount; ++i)
			{
				MediaServerUrl rData = new MediaServerUrl();
				rData.ReadFromDataBuffer(rBuf);
				m_listServerUrl.Add(rData);
			}

			return true;
		}
	}
}
