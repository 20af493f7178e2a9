/*
 * Holds an explicit list of database indexes as a subset and keeps it consistent when games are
 * deleted. How it adjusts depends on m_bStableIds. With stable ids, deleted entries are simply
 * dropped. Otherwise the survivors are also renumbered to close the gaps. The list can be written
 * to and read back from a DataBuffer, and Find gives the position of a database index within the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FrameWork;

namespace ChessFrameWork
{
	public class ArrayIndexSubset : IIndexSubset, ISearchableIndexSubset, IDataBufferSerializable
	{
		private readonly List<Int32> m_lstIndexes;
		private static bool falseflag;
		/// <summary>
		/// Chooses the OnDelete strategy and is stored with the list, so a subset read back behaves
		/// as it did when written.
		/// </summary>
		private bool m_bStableIds = true;

		public ArrayIndexSubset(IEnumerable<Int32> _enuInx, Boolean _bStableIds)
		{
			this.m_lstIndexes = new List<Int32>(_enuInx);
			this.m_bStableIds = _bStableIds;
		}

		public ArrayIndexSubset(IEnumerable<Int32> _enuInx) : this(_enuInx, true)
		{
		}

		public ArrayIndexSubset() : this(Enumerable.Empty<Int32>(), true)
		{
		}

		static ArrayIndexSubset()
		{
			if(falseflag)
				new ArrayIndexSubset();
		}

		public Int32 Count
		{
			get
			{
				return this.m_lstIndexes.Count;
			}
		}

		public Int32 this[Int32 _inx]
		{
			get
			{
				if(_inx < 0 || _inx >= this.m_lstIndexes.Count)
					throw new IndexOutOfRangeException();

				return this.m_lstIndexes[_inx];
			}
		}

		public void OnDelete(IEnumerable<Int32> _enuInxToDel)
		{
			if(this.m_bStableIds)
			{
				// A hash set keeps each membership test constant time, so removal is linear in the
				// list length.
				HashSet<Int32> setInxToDel = new HashSet<Int32>(_enuInxToDel);
				this.m_lstIndexes.RemoveAll(_inx => setInxToDel.Contains(_inx));
			}
			else
			{
				// Build sorted list of indexes to delete. We can use array binary search on it
				List<Int32> arrIndexesToDel = new List<Int32>(_enuInxToDel);
				// Sorting is required because BinarySearch below only gives correct results on an
				// ordered list.
				arrIndexesToDel.Sort();

				int wri = 0;
				for(int rd = 0; rd < m_lstIndexes.Count; ++rd)
				{
					int inx = m_lstIndexes[rd];
					int iPos = arrIndexesToDel.BinarySearch(inx);
					if(iPos < 0)
					{
						// The complement of a failed BinarySearch is the number of deleted indexes
						// smaller than inx. Example: list {2,5,7} with {3,5} deleted: 2 stays 2, 5
						// is dropped, and 7 has two smaller deletions, so it becomes 5.
						int iNextBound = ~iPos;
						int iNewPos = inx - iNextBound;
						m_lstIndexes[wri++] = iNewPos;
					}
				}

				// Survivors were compacted to the front in place, so the leftover tail is cut off.
				if(wri < m_lstIndexes.Count)
				{
					m_lstIndexes.RemoveRange(wri, m_lstIndexes.Count - wri);
				}
			}
		}

		public Int32 Find(Int32 _inx)
		{
			return m_lstIndexes.IndexOf(_inx);
		}

		public Boolean ReadFromDataBuffer(DataBuffer _pDataBuf)
		{
			using(_pDataBuf.BeginRead())
			{
				// Read order must mirror WriteToDataBuffer: flag, count, then that many indexes,
				// appended to the list.
				this.m_bStableIds = _pDataBuf.ReadBool();
				int cnt = _pDataBuf.ReadInt();
				for(int i = 0; i < cnt; ++i)
				{
					int inx = _pDataBuf.ReadInt();
					this.m_lstIndexes.Add(inx);
				}
			}

			return true;
		}

		public void WriteToDataBuffer(DataBuffer _pDataBuf)
		{
			using(_pDataBuf.BeginWrite())
			{
				_pDataBuf.WriteBool(this.m_bStableIds);
				_pDataBuf.WriteInt(this.m_lstIndexes.Count);
				this.m_lstIndexes.ForEach(_pDataBuf.WriteInt);
			}
		}

		public void Dispose()
		{
		}
	}
}
