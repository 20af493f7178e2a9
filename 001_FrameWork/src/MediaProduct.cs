/*
 * Reads one media product from a DataBuffer in fixed order: author and title strings, each passed
 * a limit of 256, then flags, total duration and average rating.
 */
using System.Collections.Generic;

namespace FrameWork
{
    public class MediaProduct
    {
		public string m_strAuthor;
		public string m_strTitle;
		public int m_nFlags;
		public int m_nTotalDuration;
		public float m_rAverageRating;
		private List<MediaFileData> vecMediaFileData = new List<MediaFileData>();

		public void ReadFromDataBuffer(DataBuffer rBuf)
		{
			rBuf.ReadString(ref m_strAuthor, 256);
			rBuf.ReadString(ref m_strTitle, 256);
			m_nFlags = rBuf.ReadInt();
			m_nTotalDuration = rBuf.ReadInt();
			m_rAverageRating = rBuf.ReadFloat();
		}
	 }
}
