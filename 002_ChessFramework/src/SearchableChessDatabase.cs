using System.Collections.Generic;
using FrameWork;

namespace ChessFrameWork
{
    /// <summary>
    /// A searchable view of any database: one that cannot search itself is searched game by
    /// game.
    /// </summary>
    public class SearchableChessDatabase : ISearchableChessDatabase
    {
        private readonly IChessDatabase m_db;

        private SearchableChessDatabase(IChessDatabase _db)
        {
            m_db = _db;
        }

        public static ISearchableChessDatabase Get(IChessDatabase _db)
        {
            return _db as ISearchableChessDatabase ?? new SearchableChessDatabase(_db);
        }

        /// <summary>
        /// The games of _setSuperHint (all games when null) that pass the filter: the header
        /// fields, and the position when set, reached in the main line.
        /// </summary>
        public IIndexSubset Search(ChessDBFilter _fltr, IIndexSubset _setSuperHint)
        {
            var lstFound = new List<int>();
            var cnt = _setSuperHint?.Count ?? m_db.Count;
            for (var i = 0; i < cnt; i++)
            {
                var inx = _setSuperHint == null ? i : _setSuperHint[i];
                if (_fltr.Matches(m_db.LoadHeader(inx)) && (_fltr.Position == null || Reaches(m_db.LoadGame(inx), _fltr.Position)))
                    lstFound.Add(inx);
            }

            return new ArrayIndexSubset(lstFound, m_db.StableIds);
        }

        private static bool Reaches(CBGame _gm, ChessPosition _pos)
        {
            var gd = new GameDescriptor(_gm);
            for (var i = 0; ; i++)
            {
                if (gd.CurrentPosition.Equals(_pos))
                    return true;
                if (i >= _gm.Moves.MainLine.Count)
                    return false;
                gd.GotoMove(i + 1);
            }
        }
    }
}
