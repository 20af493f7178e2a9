/*
 * Holds shared, read-only Range pairs that bound the starting time and the increment for each
 * clock category, from bullet to slow.
 */
using FrameWork;

namespace ChessFrameWork
{
    public static class PredefinedClockRanges
    {
        public static readonly Range BULLET_TIME = new Range(1, 2);
        public static readonly Range BULLET_INC = new Range(0, 0);
        public static readonly Range FAST_BLITZ_TIME = new Range(3, 4);
        public static readonly Range FAST_BLITZ_INC = new Range(0, 0);
        public static readonly Range BLITZ_TIME = new Range(5, 10);
        public static readonly Range BLITZ_INC = new Range(0, 0);
        /// <summary>
        /// Blitz with increment has its own pair: a time band of 3 to 5 that overlaps fast blitz,
        /// with increments from 1 to 3.
        /// </summary>
        public static readonly Range BLITZ_INC_TIME = new Range(3, 5);
        public static readonly Range BLITZ_INC_INC = new Range(1, 3);
        public static readonly Range SLOW_TIME = new Range(16, 120);
        public static readonly Range SLOW_INC = new Range(0, 30);
    }
}
