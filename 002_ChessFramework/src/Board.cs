namespace ChessFrameWork
{
    /// <summary>
    /// The 64 squares of a position, indexed file*8 + rank.
    /// </summary>
    public class Board
    {
        private readonly Piece[] m_arrSq = new Piece[64];

        public Board()
        {
        }

        public Board(Board _board)
        {
            _board.m_arrSq.CopyTo(m_arrSq, 0);
        }

        public Piece this[int _sq]
        {
            get => m_arrSq[_sq];
            set => m_arrSq[_sq] = value;
        }
    }
}
