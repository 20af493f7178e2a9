/*
 * Adds a BeginLookup/EndLookup pair to a chess book by running its synchronous Lookup through
 * AsyncImpl. Every other member forwards to the wrapped book.
 */
using System;
using ChessFrameWork;

namespace ChessFrameWork
{
    using FrameWork;


	public class AsyncChessBook : IAsyncChessBook
	{
		readonly IChessBook m_bk;

		public AsyncChessBook(IChessBook _bk)
		{
			m_bk = _bk;
		}

		public IAsyncResult BeginLookup(ChessPosition _pos, AsyncCallback _cb, object _ctx = null)
		{
			return AsyncImpl.BeginAsyncInvoke(()=>m_bk.Lookup(_pos), _cb, _ctx);
		}

		public BookResult EndLookup(IAsyncResult _ar)
		{
			return AsyncImpl.EndAsyncInvoke<BookResult>(_ar);
		}

		public BookResult Lookup(ChessPosition _pos)
		{
			return m_bk.Lookup(_pos);
		}

		public void Close()
		{
			m_bk.Close();
		}

		public bool Can(BookCapabilty _cap)
		{
			return m_bk.Can(_cap);
		}

		public void Dispose()
		{
			// Disposing the wrapper disposes the wrapped book as well.
			m_bk.Dispose();
		}

		public static IAsyncChessBook GetSurrogate(IChessBook _bk)
		{
			return new AsyncChessBook(_bk);
		}
	}
}
