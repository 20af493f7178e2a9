/*
 * Represents a subset with no members: the count is zero, every index access throws, and deletions
 * change nothing.
 */
using System;
using System.Collections.Generic;
using FrameWork;
using System.Collections;

namespace ChessFrameWork
{
	using TIDBChessSubset = Int32;

	public class EmptyIndexSubset : IIndexSubset
	{
		public EmptyIndexSubset()
		{
		}

		public Int32 Count { get { return 0; } }

		public Int32 this[Int32 _inx] { get { throw new IndexOutOfRangeException(); } }

		public void OnDelete(IEnumerable<TIDBChessSubset> _enuInx)
		{
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// A shared instance is enough, since the object has no state.
		/// </summary>
		public static IIndexSubset Instance { get; } = new EmptyIndexSubset();
	}
}
