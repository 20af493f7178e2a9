namespace LWPGNParser
{
    // the PGNResult according to pgn spec
    public enum PGNResult
    {
        /// <summary>
        /// LINE stands for an unfinished game, the "*" result.
        /// </summary>
        WHITE_WINS,
		BLACK_WINS,
		DRAW,
		LINE
    };

    public enum TokenType
    {
        NONE,
        UNKNOWN,
        // separators and grouping
        EOF, HEAD_OP, HEAD_CL, STR_VAR, STR_VAL, COMMENT, VAR_OP, VAR_CL, 
        /// <summary>
        /// Result tokens: "*", "1-0", "0-1" and the draw "1/2-1/2".
        /// </summary>
        RES_STAR, RES_1_0, RES_0_1, RES_1_2,
        BUCK, CHECK, MATE, MOVE, ROCHADE, NULLMOVE,
        NUM, DOT, LONG_ROCHADE, SHORT_ROCHADE,
        // constants for points
        BAD, VERY_BAD, GOOD, VERY_GOOD, BAD_GOOD, GOOD_BAD
    }

}
