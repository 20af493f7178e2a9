/*
 * Adds a BeginSearch/EndSearch pair to a searchable database. Search runs through AsyncImpl with
 * the filter and the input subset, and the result is an IIndexSubset.
 */
using System;
using ChessFrameWork;

namespace ChessFrameWork
{
	using FrameWork;


	public class AsyncSearchableChessDatabase : IAsyncSearchableChessDatabase
	{
		private readonly ISearchableChessDatabase m_dbSearch;

		public AsyncSearchableChessDatabase(ISearchableChessDatabase _dbSearch)
		{
			m_dbSearch = _dbSearch;
		}

		public IAsyncResult BeginSearch(ChessDBFilter _fltr, IIndexSubset _setInx, AsyncCallback _cb, object _ctx)
		{
			return AsyncImpl.BeginAsyncInvoke(()=>m_dbSearch.Search(_fltr, _setInx), _cb, _ctx);
		}

		public IIndexSubset EndSearch(IAsyncResult _ar)
		{
			return AsyncImpl.EndAsyncInvoke<IIndexSubset>(_ar);
		}

		public IIndexSubset Search(ChessDBFilter _fltr, IIndexSubset _setInx)
		{
			return m_dbSearch.Search(_fltr, _setInx);
		}

		private static IAsyncSearchableChessDatabase GetSurrogate(ISearchableChessDatabase _dbSearch)
		{
			return new AsyncSearchableChessDatabase(_dbSearch);
		}

		public static IAsyncSearchableChessDatabase Get(IChessDatabase _db)
		{
			// First obtains a searchable view of the database through SearchableChessDatabase.Get,
			// then reuses it or wraps it.
			return Get(SearchableChessDatabase.Get(_db));
		}

		public static IAsyncSearchableChessDatabase Get(ISearchableChessDatabase _dbSearch)
		{
			// An object that already implements the asynchronous interface is returned unwrapped.
			return _dbSearch is IAsyncSearchableChessDatabase db ? db : GetSurrogate(_dbSearch);
		}
	}
}
