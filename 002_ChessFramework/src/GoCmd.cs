namespace ChessFrameWork
{
    /// <summary>
    /// The limits of a UCI go command; zero or less means the limit is not given.
    /// </summary>
    public class GoCmd
    {
        public bool Infinite { get; set; }
        public bool Ponder { get; set; }
        public int MoveTime { get; set; }
        public int WhiteTime { get; set; }
        public int BlackTime { get; set; }
        public int WhiteInc { get; set; }
        public int BlackInc { get; set; }
        public int Depth { get; set; }
        public int MovesToGo { get; set; }
        public int MateIn { get; set; }
        public LWMove[] RestrictedMoves { get; set; }
        public int CountRestricted { get; set; }
        public bool HasRestrict => RestrictedMoves != null && CountRestricted > 0;
    }
}
