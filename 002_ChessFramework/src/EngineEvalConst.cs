using System;

namespace ChessFrameWork
{
    public static class EngineEvalConst
    {
        /// <summary>
        /// Mate scores lie beyond ±20000 as ±(30000 - n): gives n, else -1.
        /// </summary>
        public static int GetMovesToMate(int _eval)
        {
            return Math.Abs(_eval) > 20000 ? 30000 - Math.Abs(_eval) : -1;
        }
    }
}
