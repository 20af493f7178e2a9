namespace ChessFrameWork
{
    /// <summary>
    /// A game with a cursor: MoveNo plies of the game's line have been played from its start
    /// position, giving CurrentPosition.
    /// </summary>
    public class GameDescriptor
    {
        private readonly CBGame m_game;
        private ChessPosition m_pos;
        private int m_moveNo;

        public GameDescriptor(CBGame _gm)
        {
            m_game = _gm;
            SetInit();
        }

        /// <summary>
        /// A game without moves starting at _pos, its first move numbered _moveOffset.
        /// </summary>
        public GameDescriptor(ChessPosition _pos, int _moveOffset) : this(new CBGame())
        {
            m_game.Moves.SetStartPosition(_pos);
            StartPosition.MovesOffset = _moveOffset;
            SetInit();
        }

        public CBGame Game => m_game;

        public StartPosition StartPosition => m_game.Moves.GetStartPosition();

        public ChessPosition CurrentPosition => m_pos;

        public int MoveNo => m_moveNo;

        /// <summary>
        /// The move played at ply _inx from the start.
        /// </summary>
        public CBMove GetMove(int _inx)
        {
            return m_game.Moves.Line[_inx];
        }

        /// <summary>
        /// Puts the cursor on the game's start position.
        /// </summary>
        public void SetInit()
        {
            m_pos = new ChessPosition(StartPosition.Position);
            m_moveNo = 0;
        }

        /// <summary>
        /// Plays the move at the cursor, computing its context; moves after the cursor are
        /// replaced.
        /// </summary>
        public void MakeMove(CBMove _mv)
        {
            _mv.CalcMoveContext(m_pos);
            var line = m_game.Moves.Line;
            line.RemoveRange(m_moveNo, line.Count - m_moveNo);
            line.Add(_mv);
            m_pos.Execute(_mv);
            m_moveNo++;
        }
    }
}
