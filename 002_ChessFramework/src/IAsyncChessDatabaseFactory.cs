/*
 * Turns a synchronous database factory into an asynchronous one. BeginFactory queues the Factory
 * call through AsyncImpl, and EndFactory returns the resulting database.
 */
using System;

namespace ChessFrameWork
{
	using FrameWork;

	public class AsyncChessDatabaseFactory : IAsyncChessDatabaseFactory
	{
		readonly IChessDatabaseFactory m_fact;

		public AsyncChessDatabaseFactory(IChessDatabaseFactory _fact)
		{
			m_fact = _fact;
		}

		public IAsyncResult BeginFactory(String _strName, bool _bReadOnly, bool _bCreate, AsyncCallback _cb, Object _oCtx)
		{
			return AsyncImpl.BeginAsyncInvoke(() => m_fact.Factory(_strName, _bReadOnly, _bCreate), _cb, _oCtx);
		}

		public IChessDatabase EndFactory(IAsyncResult _ar)
		{
			// DBManager.BeginOpen calls this from its completion callback to get the opened
			// database.
			return AsyncImpl.EndAsyncInvoke<IChessDatabase>(_ar);
		}

		public IChessDatabase Factory(String _strName, bool _bReadOnly, bool _bCreate)
		{
			return m_fact.Factory(_strName, _bReadOnly, _bCreate);
		}

		/// <summary>
		/// Always creates a new wrapper; DBManager.GetAsyncFactory uses it only for factories that
		/// lack the async interface.
		/// </summary>
		public static IAsyncChessDatabaseFactory GetSurrogate(IChessDatabaseFactory _fact)
		{
			return new AsyncChessDatabaseFactory(_fact);
		}
	}
}
