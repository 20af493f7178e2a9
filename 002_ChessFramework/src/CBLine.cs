using System.Collections.Generic;

namespace ChessFrameWork
{
    /// <summary>
    /// A line of moves in playing order; each move may carry variations, which are lines again.
    /// </summary>
    public class CBLine
    {
        public CBLine()
        {
        }

        /// <summary>
        /// A deep copy: moves, their annotations and variations.
        /// </summary>
        public CBLine(CBLine _line)
        {
            foreach (var mv in _line.Moves)
            {
                var mvCopy = new CBMove(mv);
                if (mv.HasVariations)
                {
                    foreach (var var in mv.Variations)
                        mvCopy.Variations.Add(new CBLine(var));
                }

                Moves.Add(mvCopy);
            }
        }

        public List<CBMove> Moves { get; } = new List<CBMove>();

        public int Count => Moves.Count;

        public CBMove this[int _inx] => Moves[_inx];

        public void Append(CBMove _mv)
        {
            Moves.Add(_mv);
        }
    }
}
