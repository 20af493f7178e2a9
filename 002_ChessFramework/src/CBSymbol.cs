namespace ChessFrameWork
{
    /// <summary>
    /// Move symbols.
    /// </summary>
    public class CBSymbol
    {
        /// <summary>
        /// The mark an opening book gives a move.
        /// </summary>
        public enum SMARK
        {
            MARK_NONE,
            MARK_BAD,
            MARK_DUBIOUS,
            MARK_INTERESTING,
        }
    }
}
