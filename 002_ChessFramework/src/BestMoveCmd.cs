namespace ChessFrameWork
{
    public class BestMoveCmd
    {
        public LWMove Best { get; set; }
        /// <summary>
        /// Invalid when the engine named no ponder move.
        /// </summary>
        public LWMove Ponder { get; set; }
    }
}
