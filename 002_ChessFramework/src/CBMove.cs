using System.Collections.Generic;

namespace ChessFrameWork
{
    /// <summary>
    /// A move between two squares. The low 4 bits of Type mark a castling move with the
    /// CastleRights value of its side (W000, W00, B000, B00); Piece is the moving piece. Both are
    /// filled by CalcMoveContext from the position before the move, with what ChessPosition.Retract
    /// needs to take the move back. From == To is a null move. In a game a move carries its
    /// annotation and the variations that replace it.
    /// </summary>
    public class CBMove
    {
        private byte m_from;
        private byte m_to;
        private Piece m_prom;
        private byte m_type;
        private Piece m_piece;
        private Piece m_captured;
        private bool m_bEnPassant;
        private CastleRights m_castleBefore;
        private int m_epFileBefore;
        private int m_halfMovesBefore;
        private List<CBLine> m_lstVariations;

        public CBMove()
        {
        }

        public CBMove(CBMove _mv)
        {
            m_from = _mv.m_from;
            m_to = _mv.m_to;
            m_prom = _mv.m_prom;
            m_type = _mv.m_type;
            m_piece = _mv.m_piece;
            m_captured = _mv.m_captured;
            m_bEnPassant = _mv.m_bEnPassant;
            m_castleBefore = _mv.m_castleBefore;
            m_epFileBefore = _mv.m_epFileBefore;
            m_halfMovesBefore = _mv.m_halfMovesBefore;
            Notation = _mv.Notation;
            Annotation = _mv.Annotation == null ? null : new CBAnnotation(_mv.Annotation);
        }

        public CBMove(byte _from, byte _to, byte _prom, byte _type) : this(_from, _to, (Piece)_prom, _type)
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

        public int FromRow => Chess.R(m_from);
        public int ToRow => Chess.R(m_to);
        public int ToCol => Chess.C(m_to);

        public int GetFrom() => m_from;
        public int GetTo() => m_to;

        public void SetProm(byte _prom)
        {
            m_prom = (Piece)_prom;
        }

        public void SetMoveType(int _type)
        {
            m_type = (byte)_type;
        }

        /// <summary>
        /// The move's text (SAN) as a notation generator made it.
        /// </summary>
        public string Notation { get; set; }

        /// <summary>
        /// The piece taken, the pawn taken en passant included; set by CalcMoveContext.
        /// </summary>
        public Piece Captured => m_captured;
        public bool IsCapture => m_captured != Piece.NULL;
        internal bool IsEnPassant => m_bEnPassant;
        internal CastleRights CastleBefore => m_castleBefore;
        internal int EPFileBefore => m_epFileBefore;
        internal int HalfMovesBefore => m_halfMovesBefore;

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

            m_captured = IsNullMove ? Piece.NULL : _pos[m_to];
            m_bEnPassant = ((int)m_piece & 7) == (int)Piece.PAWN && Chess.C(m_from) != Chess.C(m_to) && m_captured == Piece.NULL;
            if (m_bEnPassant)
                m_captured = _pos[Chess.I(Chess.C(m_to), Chess.R(m_from))];
            m_castleBefore = _pos.CastleRights;
            m_epFileBefore = _pos.EPFile;
            m_halfMovesBefore = _pos.HalfMoveClock;
        }

        /// <summary>
        /// Whether the board has a piece on From and none of the same colour on To.
        /// </summary>
        public bool IsValid(Board _board)
        {
            var pc = _board[m_from];
            var pcTo = _board[m_to];
            return !IsNullMove && pc != Piece.NULL && (pcTo == Piece.NULL || (((int)pc ^ (int)pcTo) & 8) != 0);
        }

        /// <summary>
        /// The annotation after the move; null when it has none.
        /// </summary>
        public CBAnnotation Annotation { get; set; }

        public CBAnnotation GetOrCreatePAnnotation()
        {
            return Annotation ??= new CBAnnotation();
        }

        /// <summary>
        /// Gives the move a copy of _anno as its annotation.
        /// </summary>
        public CBAnnotation GetOrCreatePAnnotation(CBAnnotation _anno)
        {
            Annotation = new CBAnnotation(_anno);
            return Annotation;
        }

        /// <summary>
        /// The lines played instead of this move, in their order.
        /// </summary>
        public List<CBLine> Variations => m_lstVariations ??= new List<CBLine>();

        public bool HasVariations => m_lstVariations != null && m_lstVariations.Count > 0;

        /// <summary>
        /// Same squares and, onto the first or last rank, the same promotion piece (none counts
        /// as a queen, as in ChessPosition.Execute).
        /// </summary>
        public bool SameMove(CBMove _mv)
        {
            return _mv != null && _mv.m_from == m_from && _mv.m_to == m_to
                && (ToRow % 7 != 0 || PromKind(_mv.m_prom) == PromKind(m_prom));
        }

        private static int PromKind(Piece _prom)
        {
            return ((int)_prom & 7) == 0 ? (int)Piece.QUEEN : (int)_prom & 7;
        }
    }
}
