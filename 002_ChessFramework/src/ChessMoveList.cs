using System.Collections;
using System.Collections.Generic;

namespace ChessFrameWork
{
    /// <summary>
    /// The moves ChessPosition.CreateMoveList generates (pseudo-legal); FilterLegal keeps those
    /// that do not leave the mover's king in check.
    /// </summary>
    public class ChessMoveList : IEnumerable<CBMove>
    {
        private readonly List<CBMove> m_lstMoves = new List<CBMove>();

        public int Count => m_lstMoves.Count;

        public CBMove this[int _inx] => m_lstMoves[_inx];

        internal void Add(CBMove _mv)
        {
            m_lstMoves.Add(_mv);
        }

        internal void Clear()
        {
            m_lstMoves.Clear();
        }

        public void FilterLegal(ChessPosition _pos)
        {
            m_lstMoves.RemoveAll(_mv => !_pos.IsLegal(_mv));
        }

        public IEnumerator<CBMove> GetEnumerator()
        {
            return m_lstMoves.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
