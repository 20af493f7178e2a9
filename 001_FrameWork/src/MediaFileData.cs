/*
 * Holds one publishing point entry read from a DataBuffer: its name string, then two ints and a
 * float, in that fixed order.
 */
using System;

namespace FrameWork
{
     public class MediaFileData
     {
        public String m_strPubPoint = "";
		public int m_strMP3URL;
		public int m_nDuration;
		public float m_rRating;

		public void ReadFromDataBuffer(DataBuffer rBuf)
		{
			m_strPubPoint = rBuf.ReadString();
			m_strMP3URL = rBuf.ReadInt();
			m_nDuration = rBuf.ReadInt();
			m_rRating = rBuf.ReadFloat();
		}
	 }
}
