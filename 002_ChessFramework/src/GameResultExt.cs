/*
 * Scores a result for each side, with 1 for a win, 0.5 for a draw and 0 otherwise. It also tells
 * the three decided results apart from any other value, such as GAME_UNFINISHED.
 */
namespace ChessFrameWork
{
    public static class GameResultExt
    {
        public static float WhitePoints(this GameResult _res)
        {
            return _res == GameResult.WHITE_WINS ? 1 : _res == GameResult.DRAW ? 0.5f : 0;
        }

        public static float BlackPoints(this GameResult _res)
        {
            return _res == GameResult.BLACK_WINS ? 1 : _res == GameResult.DRAW ? 0.5f : 0;
        }

        /// <summary>
        /// A win of either side or a draw.
        /// </summary>
        public static bool IsDecided(this GameResult _res)
        {
            return _res == GameResult.BLACK_WINS || _res == GameResult.DRAW || _res == GameResult.WHITE_WINS;
        }
    }
}
