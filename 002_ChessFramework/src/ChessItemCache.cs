/*
 * Keeps loaded games and headers per database index in two dictionaries, each access under a lock
 * on the cache itself. A stored game replaces any separate header for that index, which is then
 * served from the game.
 */
using System.Collections.Generic;

namespace ChessFrameWork
{
    /// <summary>
    /// Games and headers already loaded, by database index.
    /// </summary>
    public class ChessItemCache
    {
        private readonly Dictionary<int, CBGame> m_dicGames = new Dictionary<int, CBGame>();
        private readonly Dictionary<int, CHeader> m_dicHeaders = new Dictionary<int, CHeader>();

        public CBGame ProbeGame(int _inx)
        {
            lock (this)
                return m_dicGames.TryGetValue(_inx, out var gm) ? gm : null;
        }

        /// <summary>
        /// A stored game also answers for its header.
        /// </summary>
        public CHeader ProbeHeader(int _inx)
        {
            // ProbeGame takes the same lock again, which the owning thread may re-enter. A stored
            // null game gives a null header.
            lock (this)
                return m_dicHeaders.TryGetValue(_inx, out var hdr) ? hdr : ProbeGame(_inx)?.Header;
        }

        public void StoreGame(int _inx, CBGame _gm)
        {
            lock (this)
            {
                m_dicGames[_inx] = _gm;
                // Dropping the header makes ProbeHeader answer from the new game's Header.
                m_dicHeaders.Remove(_inx);
            }
        }

        public void StoreHeader(int _inx, CHeader _hdr)
        {
            lock (this)
                m_dicHeaders[_inx] = _hdr;
        }

        public void Clear()
        {
            lock (this)
            {
                m_dicGames.Clear();
                m_dicHeaders.Clear();
            }
        }
    }
}
