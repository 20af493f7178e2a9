/*
 * Reads one recorder entry: title, state as an int cast to RecorderState, comment, duration,
 * points, and finally the FEN string, which differs from the field declaration order.
 */
namespace FrameWork
{
    public class EncoderItem
    {
        public string m_strTitle;
        public enum RecorderState
        {
            RecorderStopped = 0,
            RecorderNormal = 1,
            RecorderSolution = 2,
            RecorderGoodMove = 3,
            RecorderOtherMoves = 4,
        };

        public RecorderState m_eType;

        public string m_strComment;
        public int m_nDuration;

        public string m_strFenEndPos;
        public int m_nPoints;


        public void ReadFromDataBuffer(DataBuffer rBuf)
        {
            m_strTitle = rBuf.ReadString();
            // The cast does not check the range, so values outside 0 to 4 are kept as they are.
            m_eType = (RecorderState)rBuf.ReadInt();
            m_strComment = rBuf.ReadString();
            m_nDuration = rBuf.ReadInt();
            m_nPoints = rBuf.ReadInt();
            m_strFenEndPos = rBuf.ReadString();
        }
    }
}
