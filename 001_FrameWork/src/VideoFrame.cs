/*
 * Reads a video frame: the base frame fields first, then four shorts giving the left and top of
 * its start point and its width and height, in that order.
 */
namespace FrameWork
{
    public class VideoFrame : MediaFrame
    {
	    public CBPoint m_ptStart = new CBPoint();
	    public CBSize m_szSize = new CBSize();
	    public override void ReadFromDataBuffer(DataBuffer rBuf)
	    {
		    base.ReadFromDataBuffer(rBuf);
		    short nLeft = rBuf.ReadShort();
		    short nTop = rBuf.ReadShort();
		    short cx = rBuf.ReadShort();
		    short cy = rBuf.ReadShort();
		    m_ptStart = new CBPoint(nLeft, nTop);
		    m_szSize = new CBSize(cx, cy);
	    }
    }
}
