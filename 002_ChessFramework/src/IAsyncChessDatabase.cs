/*
 * Gives any IChessDatabase the asynchronous database interface. Each Begin method queues the
 * matching synchronous load through AsyncImpl.BeginAsyncInvoke, and its End method unpacks the
 * typed result. The remaining members, including Close and Dispose, forward directly to the
 * wrapped database. Get returns the database itself when it is already asynchronous.
 */
using System;
using System.Collections.Generic;

namespace ChessFrameWork
{
	using FrameWork;


	public class AsyncChessDatabase : IAsyncChessDatabase
	{
		private readonly IChessDatabase m_db;
		public static IAsyncChessDatabase Get(IChessDatabase _db)
        {
			// Avoids double wrapping: an object that already implements IAsyncChessDatabase is
			// returned as is.
			return _db is IAsyncChessDatabase db ? db : GetSurrogate(_db);
        }

		public AsyncChessDatabase(IChessDatabase _db)
		{
			m_db = _db;
		}

		private static IAsyncChessDatabase GetSurrogate(IChessDatabase _db)
		{
			return new AsyncChessDatabase(_db);
		}

		public IAsyncResult BeginLoadGame(int _inx, AsyncCallback _cb, object _objCtx)
		{
			// The index is captured and used only when the queued delegate runs.
			return AsyncImpl.BeginAsyncInvoke(() => m_db.LoadGame(_inx), _cb, _objCtx);
		}

		public CBGame EndLoadGame(IAsyncResult _res)
		{
			// Must receive the IAsyncResult from BeginLoadGame, because the cast type argument is
			// CBGame.
			return AsyncImpl.EndAsyncInvoke<CBGame>(_res);
		}

		public IAsyncResult BeginLoadHeader(int _inx, AsyncCallback _cb, object _objCtx)
		{
			return AsyncImpl.BeginAsyncInvoke(() => m_db.LoadHeader(_inx), _cb, _objCtx);
		}

		public CHeader EndLoadHeader(IAsyncResult _res)
		{
			return AsyncImpl.EndAsyncInvoke<CHeader>(_res);
		}

		public IAsyncResult BeginLoadGamesRange(int _inxStart, int _cnt, AsyncCallback _cb, object _objCtx)
		{
			// The start index and count are passed through unchanged; any range checks belong to
			// the wrapped database.
			return AsyncImpl.BeginAsyncInvoke(() => m_db.LoadGamesRange(_inxStart, _cnt), _cb, _objCtx);
		}

		public CBGame[] EndLoadGamesRange(IAsyncResult _res)
		{
			return AsyncImpl.EndAsyncInvoke<CBGame[]>(_res);
		}

		public IAsyncResult BeginLoadHeadersRange(int _inxStart, int _cnt, AsyncCallback _cb, object _objCtx)
		{
			return AsyncImpl.BeginAsyncInvoke(() => m_db.LoadHeadersRange(_inxStart, _cnt), _cb, _objCtx);
		}

		public CHeader[] EndLoadHeadersRange(IAsyncResult _res)
		{
			return AsyncImpl.EndAsyncInvoke<CHeader[]>(_res);
		}

		public IAsyncResult BeginLoadGames(IEnumerable<int> _enuInx, AsyncCallback _cb, object _objCtx)
		{
			// The enumerable is captured by reference and enumerated only when the delegate runs.
			return AsyncImpl.BeginAsyncInvoke(() => m_db.LoadGames(_enuInx), _cb, _objCtx);
		}

		public CBGame[] EndLoadGames(IAsyncResult _res)
		{
			return AsyncImpl.EndAsyncInvoke<CBGame[]>(_res);
		}

		public IAsyncResult BeginLoadHeaders(IEnumerable<int> _enuInx, AsyncCallback _cb, object _objCtx)
		{
			return AsyncImpl.BeginAsyncInvoke(() => m_db.LoadHeaders(_enuInx), _cb, _objCtx);
		}

		public CHeader[] EndLoadHeaders(IAsyncResult _res)
		{
			return AsyncImpl.EndAsyncInvoke<CHeader[]>(_res);
		}

		/// <summary>
		/// These Sync variants call the same wrapped loads as LoadHeader and LoadGame.
		/// </summary>
		public CHeader LoadHeaderSync(int _inx)
		{
			return m_db.LoadHeader(_inx);
		}

		public CBGame LoadGameSync(int _inx)
		{
			return m_db.LoadGame(_inx);
		}

		public DBFormat Format => m_db.Format;

        public String Path => m_db.Path;

        public String Name => m_db.Name;

        public DBType ContentType => m_db.ContentType;

        public CBGame LoadGame(int _inx)
		{
			return m_db.LoadGame(_inx);
		}

		public CHeader LoadHeader(int _inx)
		{
			return m_db.LoadHeader(_inx);
		}

		public CBGame[] LoadGamesRange(int _inxStart, int _cnt)
		{
			return m_db.LoadGamesRange(_inxStart, _cnt);
		}

		public CHeader[] LoadHeadersRange(int _inxStart, int _cnt)
		{
			return m_db.LoadHeadersRange(_inxStart, _cnt);
		}

		public CBGame[] LoadGames(IEnumerable<int> _enuInx)
		{
			return m_db.LoadGames(_enuInx);
		}

		public CHeader[] LoadHeaders(IEnumerable<int> _enuInx)
		{
			return m_db.LoadHeaders(_enuInx);
		}

		public int Count => m_db.Count;

        public bool ReadOnly => m_db.ReadOnly;

        public void Close()
		{
			m_db.Close();
		}

		/// <summary>
		/// Disposing the wrapper disposes the wrapped database.
		/// </summary>
		public void Dispose()
		{
			m_db.Dispose();
		}

		public bool StableIds => m_db.StableIds;
	}
}
