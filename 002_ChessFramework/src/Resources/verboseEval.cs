/*
 * Fixed English texts for the verbal evaluation of a position. There is one getter per level for
 * each side: edge, slightly better, better, clearly better, decisive advantage, winning, clearly
 * winning and mates, plus one shared text for an equal position.
 */
namespace ChessFrameworkMonoLib.ChessFormat.Logic.Resources
{
    /// <summary>
    /// The texts of VerboseEvaluation (English).
    /// </summary>
    public static class verboseEval
    {
        /// <summary>
        /// Each getter returns a string literal, so every call yields the same text.
        /// </summary>
        public static string M_EV_EQUAL => "The position is equal";
        public static string M_EV_WHITE_EDGE => "White has the edge";
        public static string M_EV_WHITE_SLIGHTLY_BETTER => "White is slightly better";
        public static string M_EV_WHITE_BETTER => "White is better";
        public static string M_EV_WHITE_CLEARLY_BETTER => "White is clearly better";
        public static string M_EV_WHITE_DECISIVE_ADVANTAGE => "White has a decisive advantage";
        public static string M_EV_WHITE_WINNING => "White is winning";
        public static string M_EV_WHITE_CLEARLY_WINNING => "White is clearly winning";
        public static string M_EV_WHITE_MATES => "White mates";
        /// <summary>
        /// The Black texts mirror the White ones level for level, with only the side's name
        /// changed.
        /// </summary>
        public static string M_EV_BLACK_EDGE => "Black has the edge";
        public static string M_EV_BLACK_SLIGHTLY_BETTER => "Black is slightly better";
        public static string M_EV_BLACK_BETTER => "Black is better";
        public static string M_EV_BLACK_CLEARLY_BETTER => "Black is clearly better";
        public static string M_EV_BLACK_DECISIVE_ADVANTAGE => "Black has a decisive advantage";
        public static string M_EV_BLACK_WINNING => "Black is winning";
        public static string M_EV_BLACK_CLEARLY_WINNING => "Black is clearly winning";
        public static string M_EV_BLACK_MATES => "Black mates";
    }
}
