namespace ChessFrameWork
{
    /// <summary>
    /// Square arithmetic: a square is file*8 + rank, so a1 = 0, a2 = 1, b1 = 8, e1 = 32, h8 = 63.
    /// </summary>
    public static class Chess
    {
        public static int R(int _sq) => _sq & 7;
        public static int C(int _sq) => _sq >> 3;
        public static int I(int _col, int _row) => _col * 8 + _row;
    }
}
