/*
 * Turns a start index and count, or any sequence of indices, into arrays of games or headers. It
 * calls the database's single-item load once per index, in order, all at once.
 */
using System.Collections.Generic;
using System.Linq;

namespace ChessFrameWork
{
    /// <summary>
    /// Range and list loads built on a database's single loads.
    /// </summary>
    public static class ChessDatabaseUtils
    {
        public static CBGame[] LoadGamesRange(IChessDatabase _db, int _inxStart, int _cnt)
        {
            // Enumerable.Range throws on a negative count; a count of 0 gives an empty array.
            return LoadGames(_db, Enumerable.Range(_inxStart, _cnt));
        }

        public static CHeader[] LoadHeadersRange(IChessDatabase _db, int _inxStart, int _cnt)
        {
            return LoadHeaders(_db, Enumerable.Range(_inxStart, _cnt));
        }

        public static CBGame[] LoadGames(IChessDatabase _db, IEnumerable<int> _enuInx)
        {
            return _enuInx.Select(_db.LoadGame).ToArray();
        }

        public static CHeader[] LoadHeaders(IChessDatabase _db, IEnumerable<int> _enuInx)
        {
            return _enuInx.Select(_db.LoadHeader).ToArray();
        }
    }
}
