namespace ChessFrameWork
{
    /// <summary>
    /// The draw rules of the current position of a game: fifty moves without a capture or pawn
    /// move, the third repetition of a position, and material with which no mate can be forced.
    /// </summary>
    public static class DrawChecker
    {
        public enum DrawType
        {
            NO,
            FIFTY_MOVES,
            REPETITION,
            INSUFFICIENT_MATERIAL
        }

        public static DrawType Check(GameDescriptor _gd)
        {
            var pos = _gd.CurrentPosition;
            if (pos.HalfMoveClock >= 100)
                return DrawType.FIFTY_MOVES;

            if (IsInsufficientMaterial(pos))
                return DrawType.INSUFFICIENT_MATERIAL;

            var strKey = pos.GetPositionKey();
            var posWrk = new ChessPosition(_gd.StartPosition.Position);
            var cnt = posWrk.GetPositionKey() == strKey ? 1 : 0;
            for (var i = 0; i < _gd.MoveNo; i++)
            {
                posWrk.Execute(_gd.GetMove(i));
                if (posWrk.GetPositionKey() == strKey)
                    cnt++;
            }

            return cnt >= 3 ? DrawType.REPETITION : DrawType.NO;
        }

        /// <summary>
        /// Kings alone, a single minor piece, or only bishops all on squares of one colour.
        /// </summary>
        private static bool IsInsufficientMaterial(ChessPosition _pos)
        {
            int cntMinor = 0, cntKnight = 0;
            var bishopColours = 0;
            for (var sq = 0; sq < 64; sq++)
            {
                switch ((Piece)((int)_pos[sq] & 7))
                {
                    case Piece.PAWN:
                    case Piece.ROOK:
                    case Piece.QUEEN:
                        return false;
                    case Piece.KNIGHT:
                        cntMinor++;
                        cntKnight++;
                        break;
                    case Piece.BISHOP:
                        cntMinor++;
                        bishopColours |= 1 << ((Chess.C(sq) + Chess.R(sq)) & 1);
                        break;
                }
            }

            return cntMinor <= 1 || (cntKnight == 0 && bishopColours != 3);
        }
    }
}
