namespace ChessFrameWork
{
    /// <summary>
    /// Move text in standard algebraic notation (SAN): piece letter, the file, rank or square the
    /// piece comes from when another piece of its kind can go to the same square, x for a
    /// capture, the target square, =piece for a promotion, O-O / O-O-O, and + or # for check and
    /// mate.
    /// </summary>
    public class CBNotation
    {
        private const string PIECE_LETTERS = " KQNBRP";

        public CBNotation()
        {
        }

        /// <summary>
        /// The move number of ply _ply of a game starting with White: "12" for White's move,
        /// "12..." for Black's.
        /// </summary>
        public string GenMoveNumberWithDots(int _ply)
        {
            return (_ply / 2 + 1) + (_ply % 2 == 1 ? "..." : "");
        }

        /// <summary>
        /// The SAN of _mv, given the position after it; _mv's context must have been computed on
        /// the position before it (CBMove.CalcMoveContext). _bCheckSigns adds + and #.
        /// </summary>
        public string GenNotation(ChessPosition _posAfter, CBMove _mv, bool _bCheckSigns)
        {
            var posBefore = new ChessPosition(_posAfter);
            posBefore.Retract(_mv);
            var str = San(posBefore, _mv);
            return _bCheckSigns ? str + CheckSign(_posAfter) : str;
        }

        /// <summary>
        /// "+" when the side to move is in check, "#" when it is mated, else "".
        /// </summary>
        internal static string CheckSign(ChessPosition _posAfter)
        {
            if (!_posAfter.IsCheck())
                return "";
            return _posAfter.HasLegalMove() ? "+" : "#";
        }

        /// <summary>
        /// The SAN of a legal move of _posBefore, without check signs.
        /// </summary>
        internal static string San(ChessPosition _posBefore, CBMove _mv)
        {
            var pc = _posBefore[_mv.From];
            var kind = (int)pc & 7;
            int from = _mv.From, to = _mv.To;
            if (kind == (int)Piece.KING && Chess.R(from) == Chess.R(to) && System.Math.Abs(Chess.C(to) - Chess.C(from)) == 2)
                return Chess.C(to) > Chess.C(from) ? "O-O" : "O-O-O";

            var strTo = new Square((byte)to).ToString();
            var bCapture = _posBefore[to] != Piece.NULL || (kind == (int)Piece.PAWN && Chess.C(from) != Chess.C(to));
            if (kind == (int)Piece.PAWN)
            {
                var str = (bCapture ? (char)('a' + Chess.C(from)) + "x" : "") + strTo;
                if (Chess.R(to) == 0 || Chess.R(to) == 7)
                    str += "=" + PIECE_LETTERS[((int)_mv.Prom & 7) == 0 ? (int)Piece.QUEEN : (int)_mv.Prom & 7];
                return str;
            }

            bool bOther = false, bSameFile = false, bSameRank = false;
            var lst = new ChessMoveList();
            _posBefore.CreateMoveList(lst);
            lst.FilterLegal(_posBefore);
            foreach (var mv in lst)
            {
                if (mv.To != to || mv.From == from || _posBefore[mv.From] != pc)
                    continue;
                bOther = true;
                bSameFile |= Chess.C(mv.From) == Chess.C(from);
                bSameRank |= Chess.R(mv.From) == Chess.R(from);
            }

            var strFrom = "";
            if (bOther)
            {
                var sq = new Square((byte)from).ToString();
                strFrom = !bSameFile ? sq.Substring(0, 1) : !bSameRank ? sq.Substring(1, 1) : sq;
            }

            return PIECE_LETTERS[kind] + strFrom + (bCapture ? "x" : "") + strTo;
        }

        /// <summary>
        /// The legal move of _posBefore written as _strSan, also with more of the from square than
        /// needed, without = before the promotion piece or with 0-0 for O-O; check signs, ! and ?
        /// are ignored. Null when no legal move or more than one fits.
        /// </summary>
        internal static CBMove Parse(ChessPosition _posBefore, string _strSan)
        {
            var str = _strSan.TrimEnd('+', '#', '!', '?').Replace('0', 'O');
            var m = g_rxSan.Match(str);
            if (str != "O-O" && str != "O-O-O" && !m.Success)
                return null;

            var lst = new ChessMoveList();
            _posBefore.CreateMoveList(lst);
            lst.FilterLegal(_posBefore);
            CBMove mvFound = null;
            foreach (var mv in lst)
            {
                if (!Fits(_posBefore, mv, str, m))
                    continue;
                if (mvFound != null)
                    return null;
                mvFound = new CBMove(mv.From, mv.To, mv.Prom, 0);
            }

            return mvFound;
        }

        private static readonly System.Text.RegularExpressions.Regex g_rxSan =
            new System.Text.RegularExpressions.Regex("^([KQRBN])?([a-h])?([1-8])?x?([a-h][1-8])=?([QRBN])?$");

        private static bool Fits(ChessPosition _posBefore, CBMove _mv, string _str, System.Text.RegularExpressions.Match _m)
        {
            var kind = (int)_posBefore[_mv.From] & 7;
            var bCastle = kind == (int)Piece.KING && System.Math.Abs(Chess.C(_mv.To) - Chess.C(_mv.From)) == 2;
            if (_str == "O-O" || _str == "O-O-O")
                return bCastle && (Chess.C(_mv.To) > Chess.C(_mv.From)) == (_str == "O-O");

            var sqFrom = new Square(_mv.From).ToString();
            var prom = _m.Groups[5].Success ? PIECE_LETTERS.IndexOf(_m.Groups[5].Value[0]) : (int)Piece.QUEEN;
            return !bCastle && kind == (_m.Groups[1].Success ? PIECE_LETTERS.IndexOf(_m.Groups[1].Value[0]) : (int)Piece.PAWN)
                && new Square(_mv.To).ToString() == _m.Groups[4].Value
                && (!_m.Groups[2].Success || sqFrom[0] == _m.Groups[2].Value[0])
                && (!_m.Groups[3].Success || sqFrom[1] == _m.Groups[3].Value[0])
                && (_mv.Prom == Piece.NULL || ((int)_mv.Prom & 7) == prom);
        }
    }
}
