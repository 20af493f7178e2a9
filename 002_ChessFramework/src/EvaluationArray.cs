using System.Collections.Generic;

namespace ChessFrameWork
{
    /// <summary>
    /// Evaluations (centipawns) by ply of a game.
    /// </summary>
    public class EvaluationArray
    {
        private readonly List<int> m_lstEvals = new List<int>();

        public int Count => m_lstEvals.Count;

        public int this[int _inx] => m_lstEvals[_inx];

        /// <summary>
        /// _cnt plies, all 0.
        /// </summary>
        public void Reset(int _cnt)
        {
            m_lstEvals.Clear();
            m_lstEvals.AddRange(new int[_cnt]);
        }

        /// <summary>
        /// Sets ply _inx, growing the array as needed.
        /// </summary>
        public void Set(int _inx, int _eval)
        {
            while (m_lstEvals.Count <= _inx)
                m_lstEvals.Add(0);
            m_lstEvals[_inx] = _eval;
        }
    }
}
