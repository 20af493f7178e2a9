/*
 * Holds a chess position, reads and writes it as FEN, plays and takes back moves, and generates
 * moves. InitFromFen fills the board, side to move, castling rights, en-passant file and counters,
 * and Execute and Retract then change those fields in place. Retract depends on the before-values
 * each CBMove recorded through CalcMoveContext when CreateMoveList built it. Move generation scans
 * the board for the side to move, IsAttacked guards castling, and IsLegal tests a move by playing
 * it on a copy. GetPositionKey reduces a position to the parts the repetition rule compares, and
 * both Equals and GetHashCode use it.
 */
using System;
using System.Text;
using FrameWork;

namespace ChessFrameWork
{
    /// <summary>
    /// A chess position: board, side to move, castling rights, en-passant file, the half-move
    /// clock and the full-move number, as a FEN holds them.
    /// </summary>
    public class ChessPosition
    {
        /// <summary>
        /// The default constructor, the null-or-empty FEN path and SetGroundPos all read this.
        /// </summary>
        private const string START_FEN = "rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq - 0 1";
        /// <summary>
        /// FEN letter of each colourless piece kind, indexed by its Piece value.
        /// </summary>
        private const string PIECE_CHARS = " KQNBRP";

        /// <summary>
        /// Each row is a (file step, rank step) pair. Knights use all eight rows; the king and the
        /// sliders use the four rows of the diagonal and orthogonal tables.
        /// </summary>
        private static readonly int[,] g_dirKnight = { { 1, 2 }, { 2, 1 }, { 2, -1 }, { 1, -2 }, { -1, -2 }, { -2, -1 }, { -2, 1 }, { -1, 2 } };
        private static readonly int[,] g_dirDiag = { { 1, 1 }, { 1, -1 }, { -1, 1 }, { -1, -1 } };
        private static readonly int[,] g_dirOrtho = { { 1, 0 }, { -1, 0 }, { 0, 1 }, { 0, -1 } };

        /// <summary>
        /// InitFromFen replaces this with a new Board, and the copy constructor builds its own from
        /// the source's board.
        /// </summary>
        private Board m_board = new Board();
        private Side m_sdToMove;
        /// <summary>
        /// Execute only ever clears these flags, through king moves and CornerRights; only
        /// InitFromFen and the setter add them.
        /// </summary>
        private CastleRights m_castle;
        /// <summary>
        /// 0 none, else file + 1 of the pawn that has just moved two squares.
        /// </summary>
        private int m_epFile;
        /// <summary>
        /// A pawn move or a capture resets this to 0; every other move, null moves included, raises
        /// it by one.
        /// </summary>
        private int m_halfMoves;

        /// <summary>
        /// The initial position.
        /// </summary>
        public ChessPosition()
        {
            SetGroundPos();
        }

        /// <summary>
        /// IsLegal plays its trial move on such a copy, so this constructor takes over every field
        /// that Execute touches.
        /// </summary>
        public ChessPosition(ChessPosition _pos)
        {
            m_board = new Board(_pos.m_board);
            m_sdToMove = _pos.m_sdToMove;
            m_castle = _pos.m_castle;
            m_epFile = _pos.m_epFile;
            m_halfMoves = _pos.m_halfMoves;
            MoveNo = _pos.MoveNo;
        }

        /// <summary>
        /// A null or empty FEN gives the initial position.
        /// </summary>
        public ChessPosition(string _strFEN)
        {
            // Any other string goes to InitFromFen, which throws FormatException on a bad board
            // field.
            InitFromFen(string.IsNullOrEmpty(_strFEN) ? START_FEN : _strFEN);
        }

        /// <summary>
        /// A new initial position on each call.
        /// </summary>
        public static ChessPosition StartPosition => new ChessPosition();

        public Piece this[int _sq] => m_board[_sq];

        public bool IsBTM => m_sdToMove == Side.BLACK;

        /// <summary>
        /// The full-move number of the FEN.
        /// </summary>
        public int MoveNo { get; set; }

        /// <summary>
        /// Plies since the last capture or pawn move.
        /// </summary>
        internal int HalfMoveClock => m_halfMoves;

        public void SetGroundPos()
        {
            InitFromFen(START_FEN);
        }

        public void InitFromFen(string _strFEN)
        {
            // Fields are split on runs of spaces. Only the board field is required; the others
            // default to white to move, no castling, no en-passant file, clock 0 and move 1.
            var arrFields = _strFEN.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            m_board = new Board();
            var arrRanks = arrFields[0].Split('/');
            if (arrRanks.Length != 8)
                throw new FormatException("FEN needs 8 ranks: " + _strFEN);

            for (var row = 0; row < 8; row++)
            {
                var col = 0;
                // FEN lists the top rank first, so the first text rank fills board row 7 and the
                // last fills row 0.
                foreach (var ch in arrRanks[7 - row])
                {
                    if (ch >= '1' && ch <= '8')
                    {
                        // A digit skips that many files. With "3p4", col reaches 3, the pawn goes
                        // there, col becomes 4, and then 8.
                        col += ch - '0';
                        continue;
                    }

                    // A letter outside PIECE_CHARS gives -1 and the blank gives 0, so both are
                    // rejected. The check col > 7 rejects a piece beyond the eighth file.
                    var kind = PIECE_CHARS.IndexOf(char.ToUpperInvariant(ch));
                    if (kind < 1 || col > 7)
                        throw new FormatException("Bad FEN board: " + _strFEN);

                    // A lowercase letter adds bit 8 for black: 'n' finds index 3 and stores 11,
                    // while 'N' stores 3.
                    m_board[Chess.I(col++, row)] = (Piece)(char.IsLower(ch) ? kind | 8 : kind);
                }
            }

            // Anything other than exactly "b" means white to move.
            m_sdToMove = arrFields.Length > 1 && arrFields[1] == "b" ? Side.BLACK : Side.WHITE;

            m_castle = CastleRights.NONE;
            if (arrFields.Length > 2)
            {
                // Letters other than K, Q, k and q, including "-", are ignored.
                foreach (var ch in arrFields[2])
                {
                    switch (ch)
                    {
                        case 'K': m_castle |= CastleRights.W00; break;
                        case 'Q': m_castle |= CastleRights.W000; break;
                        case 'k': m_castle |= CastleRights.B00; break;
                        case 'q': m_castle |= CastleRights.B000; break;
                    }
                }
            }

            // Only the file letter is kept, as file + 1, so "e3" gives 5. EPSquare later rebuilds
            // the rank from the side to move.
            m_epFile = arrFields.Length > 3 && arrFields[3].Length == 2 && arrFields[3][0] >= 'a' && arrFields[3][0] <= 'h' ? arrFields[3][0] - 'a' + 1 : 0;
            // int.Parse throws FormatException on text that is not a number, and
            // ReadFromDataBuffer turns that into false.
            m_halfMoves = arrFields.Length > 4 ? int.Parse(arrFields[4]) : 0;
            MoveNo = arrFields.Length > 5 ? int.Parse(arrFields[5]) : 1;
        }

        /// <summary>
        /// The six-field FEN. The en-passant square is written after every double pawn push, as
        /// the FEN standard has it, whether or not a capture is possible.
        /// </summary>
        public string GetFENString()
        {
            var sb = new StringBuilder(BoardFEN());
            sb.Append(IsBTM ? " b " : " w ");
            sb.Append(CastleFEN());
            sb.Append(' ');
            sb.Append(m_epFile == 0 ? "-" : EPSquareName());
            // A move number below 1 is written as 1.
            sb.Append(' ').Append(m_halfMoves).Append(' ').Append(Math.Max(1, MoveNo));
            return sb.ToString();
        }

        private string BoardFEN()
        {
            var sb = new StringBuilder();
            for (var row = 7; row >= 0; row--)
            {
                // Empty squares are counted and written as one digit before the next piece or at
                // the end of the rank.
                var cntEmpty = 0;
                for (var col = 0; col < 8; col++)
                {
                    var pc = m_board[Chess.I(col, row)];
                    if (pc == Piece.NULL)
                    {
                        cntEmpty++;
                        continue;
                    }

                    if (cntEmpty > 0)
                        sb.Append(cntEmpty);
                    cntEmpty = 0;
                    // The low three bits pick the letter and bit 8 picks its case.
                    var ch = PIECE_CHARS[(int)pc & 7];
                    sb.Append(IsBlack(pc) ? char.ToLowerInvariant(ch) : ch);
                }

                if (cntEmpty > 0)
                    sb.Append(cntEmpty);
                if (row > 0)
                    sb.Append('/');
            }

            return sb.ToString();
        }

        private string CastleFEN()
        {
            var str = ((m_castle & CastleRights.W00) != 0 ? "K" : "") + ((m_castle & CastleRights.W000) != 0 ? "Q" : "")
                + ((m_castle & CastleRights.B00) != 0 ? "k" : "") + ((m_castle & CastleRights.B000) != 0 ? "q" : "");
            return str.Length == 0 ? "-" : str;
        }

        private string EPSquareName()
        {
            return new Square((byte)EPSquare()).ToString();
        }

        /// <summary>
        /// The square a pawn capturing en passant moves to.
        /// </summary>
        private int EPSquare()
        {
            // With black to move, black captures onto row 2, behind a white pawn that went to row
            // 3; with white to move, white captures onto row 5. For example, file 5 with black to
            // move gives file index 4, row 2.
            return Chess.I(m_epFile - 1, IsBTM ? 2 : 5);
        }

        /// <summary>
        /// Board, side, castling rights and an en-passant square only where a pawn can take
        /// there: what makes two positions the same for the repetition rule.
        /// </summary>
        internal string GetPositionKey()
        {
            var ep = "-";
            // The square is kept only when a pawn of the side to move stands next to the pushed
            // pawn and could take it. Otherwise two positions that differ only by a just-made
            // double push count as the same.
            if (m_epFile != 0)
            {
                var pawn = IsBTM ? Piece.BLACK_PAWN : Piece.WHITE_PAWN;
                // The capturing pawn stands one row beyond the capture square: row 3 for black to
                // move, row 4 for white.
                var dir = IsBTM ? 1 : -1;
                var sqEP = EPSquare();
                foreach (var df in new[] { -1, 1 })
                {
                    var sq = Offset(sqEP, df, dir);
                    if (sq >= 0 && m_board[sq] == pawn)
                        ep = EPSquareName();
                }
            }

            // Unlike GetFENString, this leaves out the half-move clock and the move number.
            return BoardFEN() + (IsBTM ? " b " : " w ") + CastleFEN() + " " + ep;
        }

        private static bool IsBlack(Piece _pc)
        {
            // Bit 8 marks black and the low three bits hold the kind.
            return ((int)_pc & 8) != 0;
        }

        private static Side SideOf(Piece _pc)
        {
            return IsBlack(_pc) ? Side.BLACK : Side.WHITE;
        }

        private static Piece Make(int _kind, Side _sd)
        {
            return (Piece)(_sd == Side.BLACK ? _kind | 8 : _kind);
        }

        private static int Offset(int _sq, int _df, int _dr)
        {
            int col = Chess.C(_sq) + _df, row = Chess.R(_sq) + _dr;
            // Returns -1 when the step leaves the board, which is how rays and single steps stop
            // at the edge.
            return col < 0 || col > 7 || row < 0 || row > 7 ? -1 : Chess.I(col, row);
        }

        /// <summary>
        /// Plays the move from its squares alone: castling moves the rook, a pawn taking
        /// diagonally onto an empty square takes en passant, and a pawn reaching the last rank
        /// becomes Prom (a queen when none is given). A null move only passes the turn.
        /// </summary>
        public void Execute(CBMove _mv)
        {
            int from = _mv.From, to = _mv.To;
            var sd = m_sdToMove;
            var epFile = 0;

            if (!_mv.IsNullMove)
            {
                var pc = m_board[from];
                var kind = (int)pc & 7;
                // This is read before anything moves. An en-passant capture lands on an empty
                // square, so here it counts as no capture, and the pawn branch handles it.
                var bCapture = m_board[to] != Piece.NULL;

                if (kind == (int)Piece.PAWN)
                {
                    // A pawn that changes file onto an empty square is taking en passant. The
                    // taken pawn stands on the target's file and the start square's rank.
                    if (Chess.C(from) != Chess.C(to) && !bCapture)
                    {
                        m_board[Chess.I(Chess.C(to), Chess.R(from))] = Piece.NULL;
                    }

                    if (Math.Abs(Chess.R(to) - Chess.R(from)) == 2)
                    {
                        // For example, a pawn moving from file index 4 two rows forward stores 5.
                        epFile = Chess.C(from) + 1;
                    }

                    if (Chess.R(to) == 0 || Chess.R(to) == 7)
                    {
                        // Prom supplies only the kind through its low three bits; the colour
                        // always comes from the mover.
                        var prom = (int)_mv.Prom & 7;
                        pc = Make(prom == 0 ? (int)Piece.QUEEN : prom, sd);
                    }
                }
                else if (kind == (int)Piece.KING)
                {
                    // Any king move, castling or not, clears both of that side's rights.
                    m_castle &= sd == Side.WHITE ? ~CastleRights.W_ALL : ~CastleRights.B_ALL;
                    // A king step of two files is castling. The rook moves from file 7 to file 5
                    // on the short side, and from file 0 to file 3 on the long side.
                    if (Math.Abs(Chess.C(to) - Chess.C(from)) == 2)
                    {
                        var bShort = Chess.C(to) > Chess.C(from);
                        var sqRook = Chess.I(bShort ? 7 : 0, Chess.R(from));
                        m_board[Chess.I(bShort ? 5 : 3, Chess.R(from))] = m_board[sqRook];
                        m_board[sqRook] = Piece.NULL;
                    }
                }

                // Both squares count, so a rook that leaves its corner loses that right, and so
                // does a rook captured there.
                m_castle &= ~(CornerRights(from) | CornerRights(to));
                m_board[to] = pc;
                m_board[from] = Piece.NULL;
                m_halfMoves = kind == (int)Piece.PAWN || bCapture ? 0 : m_halfMoves + 1;
            }
            else
            {
                m_halfMoves++;
            }

            // Every move, null moves included, clears the en-passant file unless the move was a
            // double push.
            m_epFile = epFile;
            m_sdToMove = sd == Side.WHITE ? Side.BLACK : Side.WHITE;
            // The full-move number rises after black's move.
            if (sd == Side.BLACK)
                MoveNo++;
        }

        /// <summary>
        /// The castling right lost when a piece leaves or lands on a rook's starting square.
        /// </summary>
        private static CastleRights CornerRights(int _sq)
        {
            switch (_sq)
            {
                case 0: return CastleRights.W000;
                case 56: return CastleRights.W00;
                case 7: return CastleRights.B000;
                case 63: return CastleRights.B00;
            }

            return CastleRights.NONE;
        }

        /// <summary>
        /// Whether a piece of _sdBy attacks _sq.
        /// </summary>
        private bool IsAttacked(int _sq, Side _sdBy)
        {
            // A white pawn moves toward higher rows, so a white pawn that hits _sq stands one row
            // below it; a black one stands one row above.
            var dirPawn = _sdBy == Side.WHITE ? -1 : 1;
            if (HasPieceAt(_sq, -1, dirPawn, Make((int)Piece.PAWN, _sdBy)) || HasPieceAt(_sq, 1, dirPawn, Make((int)Piece.PAWN, _sdBy)))
                return true;

            for (var i = 0; i < 8; i++)
            {
                if (HasPieceAt(_sq, g_dirKnight[i, 0], g_dirKnight[i, 1], Make((int)Piece.KNIGHT, _sdBy)))
                    return true;
            }

            var queen = Make((int)Piece.QUEEN, _sdBy);
            // Each pass checks one diagonal and one orthogonal direction. Over four passes that
            // covers all eight adjacent king squares and all eight rays.
            for (var i = 0; i < 4; i++)
            {
                if (HasPieceAt(_sq, g_dirDiag[i, 0], g_dirDiag[i, 1], Make((int)Piece.KING, _sdBy))
                    || HasPieceAt(_sq, g_dirOrtho[i, 0], g_dirOrtho[i, 1], Make((int)Piece.KING, _sdBy)))
                    return true;

                // Only the first piece on a ray can attack along it; any piece nearer to _sq
                // blocks the ones behind.
                var pc = FirstPiece(_sq, g_dirDiag[i, 0], g_dirDiag[i, 1]);
                if (pc == queen || pc == Make((int)Piece.BISHOP, _sdBy))
                    return true;

                pc = FirstPiece(_sq, g_dirOrtho[i, 0], g_dirOrtho[i, 1]);
                if (pc == queen || pc == Make((int)Piece.ROOK, _sdBy))
                    return true;
            }

            return false;
        }

        private bool HasPieceAt(int _sq, int _df, int _dr, Piece _pc)
        {
            var sq = Offset(_sq, _df, _dr);
            return sq >= 0 && m_board[sq] == _pc;
        }

        /// <summary>
        /// The first piece from _sq in the direction, NULL when the ray runs off the board.
        /// </summary>
        private Piece FirstPiece(int _sq, int _df, int _dr)
        {
            // Stops at the first occupied square, whichever side the piece belongs to.
            for (var sq = Offset(_sq, _df, _dr); sq >= 0; sq = Offset(sq, _df, _dr))
            {
                if (m_board[sq] != Piece.NULL)
                    return m_board[sq];
            }

            return Piece.NULL;
        }

        private int KingSquare(Side _sd)
        {
            var king = Make((int)Piece.KING, _sd);
            // Returns the first king found, or -1 when the side has none.
            for (var sq = 0; sq < 64; sq++)
            {
                if (m_board[sq] == king)
                    return sq;
            }

            return -1;
        }

        /// <summary>
        /// Whether the move, one of this position's pseudo-legal moves, keeps the mover's king
        /// out of check.
        /// </summary>
        internal bool IsLegal(CBMove _mv)
        {
            // The move is played on a copy, so this position is left unchanged.
            var pos = new ChessPosition(this);
            pos.Execute(_mv);
            // After Execute, the opponent is to move, so the test asks whether the opponent
            // attacks the mover's king. A position without that king counts as legal.
            var sqKing = pos.KingSquare(m_sdToMove);
            return sqKing < 0 || !pos.IsAttacked(sqKing, pos.m_sdToMove);
        }

        /// <summary>
        /// Replaces the list's content with the pseudo-legal moves of the side to move; castling
        /// is only listed when the king does not start on, cross or land on an attacked square.
        /// ChessMoveList.FilterLegal removes the moves that leave the king in check.
        /// </summary>
        public void CreateMoveList(ChessMoveList _lst)
        {
            // The list is cleared first, so one list can be reused across calls.
            _lst.Clear();
            var sd = m_sdToMove;
            for (var sq = 0; sq < 64; sq++)
            {
                var pc = m_board[sq];
                if (pc == Piece.NULL || SideOf(pc) != sd)
                    continue;

                // Masking off the colour bit leaves the kind for the switch.
                switch ((Piece)((int)pc & 7))
                {
                    case Piece.PAWN:
                        AddPawnMoves(_lst, sq);
                        break;
                    case Piece.KNIGHT:
                        AddSteps(_lst, sq, g_dirKnight, 8);
                        break;
                    case Piece.BISHOP:
                        AddSlides(_lst, sq, g_dirDiag);
                        break;
                    case Piece.ROOK:
                        AddSlides(_lst, sq, g_dirOrtho);
                        break;
                    case Piece.QUEEN:
                        AddSlides(_lst, sq, g_dirDiag);
                        AddSlides(_lst, sq, g_dirOrtho);
                        break;
                    case Piece.KING:
                        AddSteps(_lst, sq, g_dirDiag, 4);
                        AddSteps(_lst, sq, g_dirOrtho, 4);
                        AddCastling(_lst, sq);
                        break;
                }
            }
        }

        public bool HasLegalMove()
        {
            // Together with IsCheck this separates checkmate (no legal move and in check) from
            // stalemate (no legal move and not in check).
            var lst = new ChessMoveList();
            CreateMoveList(lst);
            lst.FilterLegal(this);
            return lst.Count > 0;
        }

        private bool IsEnemy(int _sq)
        {
            // Empty squares and the mover's own pieces are not enemies.
            return m_board[_sq] != Piece.NULL && SideOf(m_board[_sq]) != m_sdToMove;
        }

        private void AddMove(ChessMoveList _lst, int _from, int _to)
        {
            var mv = new CBMove(_from, _to, Piece.NULL, 0);
            // The move records this position's state before it is played, which Retract later
            // restores.
            mv.CalcMoveContext(this);
            _lst.Add(mv);
        }

        private void AddSteps(ChessMoveList _lst, int _sq, int[,] _arrDir, int _cnt)
        {
            for (var i = 0; i < _cnt; i++)
            {
                var to = Offset(_sq, _arrDir[i, 0], _arrDir[i, 1]);
                // A stepping piece may land on an empty square or an enemy piece, never on its own
                // piece.
                if (to >= 0 && (m_board[to] == Piece.NULL || IsEnemy(to)))
                    AddMove(_lst, _sq, to);
            }
        }

        private void AddSlides(ChessMoveList _lst, int _sq, int[,] _arrDir)
        {
            for (var i = 0; i < 4; i++)
            {
                for (var to = Offset(_sq, _arrDir[i, 0], _arrDir[i, 1]); to >= 0; to = Offset(to, _arrDir[i, 0], _arrDir[i, 1]))
                {
                    // A slide adds each empty square and the first enemy piece, then stops at the
                    // first piece of either colour.
                    if (m_board[to] == Piece.NULL || IsEnemy(to))
                        AddMove(_lst, _sq, to);
                    if (m_board[to] != Piece.NULL)
                        break;
                }
            }
        }

        private void AddPawnMoves(ChessMoveList _lst, int _sq)
        {
            // White pawns move toward row 7 and black pawns toward row 0.
            var dir = IsBTM ? -1 : 1;
            var to = Offset(_sq, 0, dir);
            if (to >= 0 && m_board[to] == Piece.NULL)
            {
                AddPawnMove(_lst, _sq, to);
                // The double step is only tried when the single step is free, so a pawn never
                // jumps over a piece.
                var to2 = Offset(to, 0, dir);
                // Row 1 for white and row 6 for black is the starting row, so to2 is always on the
                // board here.
                if (Chess.R(_sq) == (IsBTM ? 6 : 1) && m_board[to2] == Piece.NULL)
                    AddMove(_lst, _sq, to2);
            }

            foreach (var df in new[] { -1, 1 })
            {
                to = Offset(_sq, df, dir);
                // The en-passant square is empty, so it is allowed here by name. Execute then sees
                // a diagonal pawn move onto an empty square and removes the passed pawn.
                if (to >= 0 && (IsEnemy(to) || (m_epFile != 0 && to == EPSquare())))
                    AddPawnMove(_lst, _sq, to);
            }
        }

        /// <summary>
        /// A pawn move onto the last rank is listed once per promotion piece.
        /// </summary>
        private void AddPawnMove(ChessMoveList _lst, int _from, int _to)
        {
            if (Chess.R(_to) != 0 && Chess.R(_to) != 7)
            {
                AddMove(_lst, _from, _to);
                return;
            }

            // This adds four moves with the same squares that differ only in Prom, queen first.
            foreach (var prom in new[] { Piece.QUEEN, Piece.ROOK, Piece.BISHOP, Piece.KNIGHT })
            {
                var mv = new CBMove(_from, _to, prom, 0);
                mv.CalcMoveContext(this);
                _lst.Add(mv);
            }
        }

        private void AddCastling(ChessMoveList _lst, int _sq)
        {
            var row = IsBTM ? 7 : 0;
            var enemy = IsBTM ? Side.WHITE : Side.BLACK;
            // Castling needs the king on file 4 of its home rank and not in check.
            if (_sq != Chess.I(4, row) || IsAttacked(_sq, enemy))
                return;

            var rook = Make((int)Piece.ROOK, m_sdToMove);
            // Short castling needs the right, the mover's rook on file 7, and files 5 and 6 empty
            // and not attacked; the king lands on file 6.
            if ((m_castle & (IsBTM ? CastleRights.B00 : CastleRights.W00)) != 0 && m_board[Chess.I(7, row)] == rook
                && m_board[Chess.I(5, row)] == Piece.NULL && m_board[Chess.I(6, row)] == Piece.NULL
                && !IsAttacked(Chess.I(5, row), enemy) && !IsAttacked(Chess.I(6, row), enemy))
                AddMove(_lst, _sq, Chess.I(6, row));

            // Long castling needs files 1, 2 and 3 empty, but only files 3 and 2, which the king
            // crosses and lands on, must be unattacked; the king lands on file 2.
            if ((m_castle & (IsBTM ? CastleRights.B000 : CastleRights.W000)) != 0 && m_board[Chess.I(0, row)] == rook
                && m_board[Chess.I(1, row)] == Piece.NULL && m_board[Chess.I(2, row)] == Piece.NULL && m_board[Chess.I(3, row)] == Piece.NULL
                && !IsAttacked(Chess.I(3, row), enemy) && !IsAttacked(Chess.I(2, row), enemy))
                AddMove(_lst, _sq, Chess.I(2, row));
        }
            public Piece this[int _col, int _row] => m_board[Chess.I(_col, _row)];

        public Board Board => m_board;

        public Board GetBoard()
        {
            return m_board;
        }

        /// <summary>
        /// The setter changes only the side; the en-passant file and the counters keep their
        /// values.
        /// </summary>
        public Side SideToMove { get => m_sdToMove; set => m_sdToMove = value; }

        public Side GetSideToMove()
        {
            return m_sdToMove;
        }

        public bool GetBTM()
        {
            return IsBTM;
        }

        /// <summary>
        /// The value is stored as given; Execute, CreateMoveList and CastleFEN read these flags
        /// directly.
        /// </summary>
        public CastleRights CastleRights { get => m_castle; set => m_castle = value; }

        /// <summary>
        /// 0 none, else file + 1 of the pawn that has just moved two squares.
        /// </summary>
        public int EPFile { get => m_epFile; set => m_epFile = value; }

        /// <summary>
        /// Positions are equal when board, side to move, castling rights and a usable en-passant
        /// square are; the move counters do not count.
        /// </summary>
        public override bool Equals(object _obj)
        {
            // Null and objects of any other type give false; both keys are rebuilt on every call.
            return _obj is ChessPosition pos && pos.GetPositionKey() == GetPositionKey();
        }

        public override int GetHashCode()
        {
            // Hashes the same key that Equals compares, so equal positions hash alike.
            return GetPositionKey().GetHashCode();
        }

        public void Execute(Square _sqFrom, Square _sqTo, Piece _prom)
        {
            // Unlike moves built by CreateMoveList, this move gets no CalcMoveContext call before
            // it is played.
            Execute(new CBMove(_sqFrom, _sqTo, _prom, 0));
        }

        /// <summary>
        /// Takes back Execute(_mv); the move's context must have been computed on the position
        /// before it (CBMove.CalcMoveContext).
        /// </summary>
        public void Retract(CBMove _mv)
        {
            // Side and move number are undone first, mirroring the end of Execute. If black is to
            // move again, black made the move, so the number goes back by one.
            m_sdToMove = m_sdToMove == Side.WHITE ? Side.BLACK : Side.WHITE;
            if (m_sdToMove == Side.BLACK)
                MoveNo--;
            // Castling rights, en-passant file and clock come from the values recorded on the
            // move, not from the board.
            m_castle = _mv.CastleBefore;
            m_epFile = _mv.EPFileBefore;
            m_halfMoves = _mv.HalfMovesBefore;
            if (_mv.IsNullMove)
                return;

            int from = _mv.From, to = _mv.To;
            // The recorded _mv.Piece goes back on the start square, not whatever now stands on the
            // target.
            m_board[from] = _mv.Piece;
            m_board[to] = Piece.NULL;
            // For en passant, the captured pawn returns to the target's file on the start square's
            // rank, and the target square stays empty.
            if (_mv.IsEnPassant)
                m_board[Chess.I(Chess.C(to), Chess.R(from))] = _mv.Captured;
            else
                m_board[to] = _mv.Captured;

            // For castling, the rook on file 5 or 3 goes back to file 7 or 0.
            if (((int)_mv.Piece & 7) == (int)Piece.KING && Math.Abs(Chess.C(to) - Chess.C(from)) == 2)
            {
                var bShort = Chess.C(to) > Chess.C(from);
                var sqRook = Chess.I(bShort ? 5 : 3, Chess.R(from));
                m_board[Chess.I(bShort ? 7 : 0, Chess.R(from))] = m_board[sqRook];
                m_board[sqRook] = Piece.NULL;
            }
        }

        /// <summary>
        /// Whether the side to move is in check.
        /// </summary>
        public bool IsCheck()
        {
            var sqKing = KingSquare(m_sdToMove);
            // A side without a king is never in check.
            return sqKing >= 0 && IsAttacked(sqKing, m_sdToMove == Side.WHITE ? Side.BLACK : Side.WHITE);
        }

        /// <summary>
        /// The position as its FEN string.
        /// </summary>
        public bool ReadFromDataBuffer(DataBuffer _buf)
        {
            try
            {
                // Only FormatException becomes false; other exceptions reach the caller.
                // InitFromFen replaces the board before it reads the later fields, so a false
                // return can leave a partly read position.
                InitFromFen(_buf.ReadString());
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        public void WriteToDataBuffer(DataBuffer _buf)
        {
            // This writes the string from GetFENString, which ReadFromDataBuffer reads back
            // through InitFromFen.
            _buf.WriteString(GetFENString());
        }
    }
}
