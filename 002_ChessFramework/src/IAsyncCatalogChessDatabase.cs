/*
 * Exposes a catalog database through Begin/End pairs. Each Begin call runs the matching
 * synchronous catalog query through AsyncImpl.BeginAsyncInvoke. The matching End call takes the
 * IAsyncResult and retrieves the typed result through AsyncImpl.EndAsyncInvoke. The plain query
 * methods and MinimalLength forward straight to the wrapped catalog.
 */
using System;
using System.Collections.Generic;
using ChessFrameWork;

namespace ChessFrameWork
{
	using TIDBChessDatabase = Int32;

	using FrameWork;
	

	public class AsyncCatalogChessDatabase : IAsyncCatalogChessDatabase
	{
		private readonly ICatalogChessDatabase m_dbCatalog;

		public AsyncCatalogChessDatabase(ICatalogChessDatabase _db)
		{
			m_dbCatalog = _db;
		}

		public IAsyncResult BeginGetPlayers(String _strPrefix, int _cntLimit, AsyncCallback _cb, Object _ctx)
		{
			// The prefix and limit are captured by the lambda and passed to the catalog only when
			// the delegate runs.
			return AsyncImpl.BeginAsyncInvoke(() => m_dbCatalog.GetPlayers(_strPrefix, _cntLimit), _cb, _ctx);
		}

		public IEnumerable<String> EndGetPlayers(IAsyncResult _ar)
		{
			// The type argument must match what the Begin lambda returned, so each End must be
			// paired with its own Begin.
			return AsyncImpl.EndAsyncInvoke<IEnumerable<String>>(_ar);
		}

		public IAsyncResult BeginGetEvents(String _strPrefix, int _cntLimit, AsyncCallback _cb, Object _ctx)
		{
			return AsyncImpl.BeginAsyncInvoke(() => m_dbCatalog.GetEvents(_strPrefix, _cntLimit), _cb, _ctx);
		}

		public IEnumerable<String> EndGetEvents(IAsyncResult _ar)
		{
			return AsyncImpl.EndAsyncInvoke<IEnumerable<String>>(_ar);
		}

		public IAsyncResult BeginGetSites(String _strPrefix, int _cntLimit, AsyncCallback _cb, Object _ctx)
		{
			return AsyncImpl.BeginAsyncInvoke(() => m_dbCatalog.GetSites(_strPrefix, _cntLimit), _cb, _ctx);
		}

		public IEnumerable<String> EndGetSites(IAsyncResult _ar)
		{
			return AsyncImpl.EndAsyncInvoke<IEnumerable<String>>(_ar);
		}

		public IAsyncResult BeginGetAllKeywords(String _strPrefix, int _cntLimit, AsyncCallback _cb, Object _ctx)
		{
			// The AllKeywords pair is served by the catalog's GetKeywords query.
			return AsyncImpl.BeginAsyncInvoke(() => m_dbCatalog.GetKeywords(_strPrefix, _cntLimit), _cb, _ctx);
		}

		public IEnumerable<String> EndGetAllKeywords(IAsyncResult _ar)
		{
			return AsyncImpl.EndAsyncInvoke<IEnumerable<String>>(_ar);
		}

		public IEnumerable<String> GetPlayers(String _strPrefix, int _cntLimit)
		{
			return m_dbCatalog.GetPlayers(_strPrefix, _cntLimit);
		}

		public IEnumerable<String> GetEvents(String _strPrefix, int _cntLimit)
		{
			return m_dbCatalog.GetEvents(_strPrefix, _cntLimit);
		}

		public IEnumerable<String> GetSites(String _strPrefix, int _cntLimit)
		{
			return m_dbCatalog.GetSites(_strPrefix, _cntLimit);
		}

		public IEnumerable<String> GetKeywords(String _strPrefix, int _cntLimit)
		{
			return m_dbCatalog.GetKeywords(_strPrefix, _cntLimit);
		}
		/// <summary>
		/// Always creates a new wrapper; nothing here checks whether the catalog is already
		/// asynchronous.
		/// </summary>
		public static IAsyncCatalogChessDatabase GetSurrogate(ICatalogChessDatabase _db)
		{
			return new AsyncCatalogChessDatabase(_db);
		}

		public int MinimalLength => m_dbCatalog.MinimalLength;
    }
}
