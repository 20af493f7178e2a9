namespace ChessFrameWork
{
    /// <summary>
    /// One UCI info line. Depth, MultiPV and CurrMoveNumber are negative when the line does not
    /// carry them; Eval is in centipawns, or ±(30000 - n) for a mate in n.
    /// </summary>
    public class EngineSearchInfo
    {
        public int Depth { get; set; } = -1;
        public int SelDepth { get; set; }
        public long Nodes { get; set; }
        public int NPS { get; set; }
        public int MultiPV { get; set; } = -1;
        public int Eval { get; set; }
        public LineEvalType EvalType { get; set; } = LineEvalType.Exact;
        public LWMove[] PV { get; set; }
        public LWMove CurrMove { get; set; }
        public int CurrMoveNumber { get; set; } = -1;
        public string DebugString { get; set; }
        public string FEN { get; set; }
        public long MilliSeconds { get; set; }
    }
}
