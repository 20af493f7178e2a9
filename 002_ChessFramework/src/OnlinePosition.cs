/*
 * Holds a board and a side to move, and writes them as one sized block: the side as a byte,
 * followed by the board's own encoding.
 */
using FrameWork;

namespace ChessFrameWork;

public class OnlinePosition
{
    private readonly Board m_aBoard = new();
    private readonly Side m_eSideToMove;

    public OnlinePosition(Board rBoard, Side eSideToMove)
    {
        m_aBoard = rBoard;
        m_eSideToMove = eSideToMove;
    }

    public void WriteToDataBuffer(DataBuffer rDB)
    {
        _ = rDB.BeginSizedWrite();
        _ = rDB.WriteBYTE((byte)m_eSideToMove);
        m_aBoard.WriteToDataBuffer(rDB);
        _ = rDB.EndSizedWrite();
    }
}
