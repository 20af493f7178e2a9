/*
 * Maps rating types to ratings; a type never set reads as 0. Ratings travel through a DataBuffer
 * as shorts, so values outside the short range come back changed.
 */
using System.Collections.Generic;
using System.Linq;
using FrameWork;

namespace ChessFrameWork
{
    /// <summary>
    /// A player's ratings by rating type (0 = not rated); written as their count, then per
    /// rating its type (int) and value (short).
    /// </summary>
    public class EloRating
    {
        private readonly Dictionary<RatingType, int> m_dicElo = new Dictionary<RatingType, int>();

        public EloRating()
        {
        }

        public int GetElo(RatingType _type)
        {
            return m_dicElo.TryGetValue(_type, out var elo) ? elo : 0;
        }

        public void SetElo(int _elo, RatingType _type)
        {
            m_dicElo[_type] = _elo;
        }

        public bool HasRating()
        {
            // Only a value above 0 counts, so a type explicitly set to 0 or below still leaves
            // HasRating false.
            return m_dicElo.Values.Any(_elo => _elo > 0);
        }

        public bool ReadFromDataBuffer(DataBuffer _buf)
        {
            // Cleared first so that a read replaces earlier ratings. A type repeated in the buffer
            // keeps its last value.
            m_dicElo.Clear();
            var cnt = _buf.ReadShort();
            for (var i = 0; i < cnt; i++)
            {
                var type = (RatingType)_buf.ReadInt();
                m_dicElo[type] = _buf.ReadShort();
            }

            // A negative count skips the loop and returns false, with the ratings left empty.
            return cnt >= 0;
        }

        public void WriteToDataBuffer(DataBuffer _buf)
        {
            _buf.WriteShort((short)m_dicElo.Count);
            foreach (var kv in m_dicElo)
            {
                _buf.WriteInt((int)kv.Key);
                _buf.WriteShort((short)kv.Value);
            }
        }
    }
}
