using System.Collections.Generic;

namespace ChessFrameWork
{
    /// <summary>
    /// The moves of a game and the position they start from.
    /// </summary>
    public class CBMoves
    {
        private StartPosition m_posStart = new StartPosition();

        /// <summary>
        /// The main line, in playing order.
        /// </summary>
        internal List<CBMove> Line { get; } = new List<CBMove>();

        /// <summary>
        /// Starts the game from _pos, numbering from its full-move number; the moves are dropped.
        /// </summary>
        public void SetStartPosition(ChessPosition _pos)
        {
            m_posStart = new StartPosition(_pos, _pos.MoveNo);
            Line.Clear();
        }

        public StartPosition GetStartPosition()
        {
            return m_posStart;
        }
    }
}
