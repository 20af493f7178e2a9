using System.Collections.Generic;

namespace ChessFrameWork
{
    /// <summary>
    /// What a book knows of a position: the position, the statistics of the position itself
    /// (PosInfo) and its moves.
    /// </summary>
    public class BookResult
    {
        public ChessPosition Position { get; set; }
        public BookMoveInfo PosInfo { get; set; }
        public List<BookMoveInfo> BookMoves { get; set; } = new List<BookMoveInfo>();
    }
}
