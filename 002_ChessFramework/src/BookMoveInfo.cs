using System.Collections.Generic;
using System.Linq;

namespace ChessFrameWork
{
    /// <summary>
    /// A book move with its mark, weight and game statistics (results from White's side).
    /// </summary>
    public class BookMoveInfo
    {
        public CBMove Move { get; set; }
        public CBSymbol.SMARK Mark { get; set; }
        public double Weight { get; set; }
        public int Games { get; set; }
        public int Wins { get; set; }
        public int Loses { get; set; }
        public int Draws { get; set; }
        public int LastPlaid { get; set; }
        public int EloCount { get; set; }
        public long EloSum { get; set; }

        /// <summary>
        /// White's score share, 0..1; 0 without games.
        /// </summary>
        public double SuccRate
        {
            get
            {
                var cnt = Wins + Draws + Loses;
                return cnt == 0 ? 0 : (Wins + 0.5 * Draws) / cnt;
            }
        }

        /// <summary>
        /// Scales the positive weights of the list to sum to 100; negative weights become 0.
        /// </summary>
        public static void NormalizeWeights(List<BookMoveInfo> _lst)
        {
            var sum = _lst.Sum(_bk => System.Math.Max(0, _bk.Weight));
            foreach (var bk in _lst)
                bk.Weight = sum <= 0 ? 0 : System.Math.Max(0, bk.Weight) * 100 / sum;
        }
    }
}
