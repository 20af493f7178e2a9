namespace ChessFrameWork
{
    /// <summary>
    /// A move between two squares. The low 4 bits of Type mark a castling move with the
    /// CastleRights value of its side (W000, W00, B000, B00); Piece is the moving piece. Both are
    /// filled by CalcMoveContext from the position before the move. From == To is a null move.
    /// </summary>
    public class CBMove
    {
        private byte m_from;
        private byte m_to;
        private Piece m_prom;
        private byte m_type;
        private Piece m_piece;

        public CBMove()
        {
        }

        public CBMove(int _from, int _to, Piece _prom, int _type)
        {
            m_from = (byte)_from;
            m_to = (byte)_to;
            m_prom = _prom;
            m_type = (byte)_type;
        }

        public byte From { get => m_from; set => m_from = value; }
        public byte To { get => m_to; set => m_to = value; }
        public Piece Prom { get => m_prom; set => m_prom = value; }
        public byte Type => m_type;
        public Piece Piece => m_piece;
        public bool IsNullMove => m_from == m_to;

        /// <summary>
        /// Call on the position before the move is played.
        /// </summary>
        public void CalcMoveContext(ChessPosition _pos)
        {
            m_piece = _pos[m_from];
            var castle = CastleRights.NONE;
            if (((int)m_piece & 7) == (int)Piece.KING && Chess.R(m_from) == Chess.R(m_to))
            {
                var white = m_piece == Piece.WHITE_KING;
                switch (Chess.C(m_to) - Chess.C(m_from))
                {
                    case 2: castle = white ? CastleRights.W00 : CastleRights.B00; break;
                    case -2: castle = white ? CastleRights.W000 : CastleRights.B000; break;
                }
            }

            m_type = (byte)((m_type & ~0x0F) | (int)castle);
        }
    }
}
