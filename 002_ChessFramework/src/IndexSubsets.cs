/*
 * Provides subset views over a database's indexes. FullIndexSubset maps every position to itself,
 * RevIndexSubset presents a parent subset in reverse, and SubsetSerializer writes and restores any
 * subset by its type name and its own data.
 */
using System;
using FrameWork;
using System.Collections.Generic;
using System.Text;

namespace ChessFrameWork
{
	using TIDBChessSubset = Int32;
	using TIDBChessDatabase = Int32;

	public class FullIndexSubset : IIndexSubset, ISearchableIndexSubset
	{
		private IChessDatabase m_db;

		public FullIndexSubset(IChessDatabase _db)
		{
			m_db = _db;
		}

        /// <summary>
        /// The count is read live from the database, so it follows deletions without OnDelete doing
        /// anything.
        /// </summary>
        public int Count => m_db.Count;

        public TIDBChessDatabase this[TIDBChessSubset _inx]
		{
			get
			{
				int cnt = this.Count;

				if(_inx >= cnt)
					throw new IndexOutOfRangeException();

				return _inx;
			}
		}

		public void OnDelete(IEnumerable<int> _enuInx)
		{
		}

		public int Find(int _inx)
		{
			if(_inx < 0)
				return -1;

			// Positions equal database indexes, so Find returns its argument when it is within 0
			// to Count-1, and -1 otherwise.
			return _inx >= m_db.Count ? -1 : _inx;
		}

		public void Dispose()
		{
		}
    }

	public class RevIndexSubset : IIndexSubset, ISearchableIndexSubset
	{
		private IIndexSubset m_subParent;

		public RevIndexSubset(IIndexSubset _subset)
		{
			m_subParent = _subset;
		}

		public RevIndexSubset(IChessDatabase _db) : this(new FullIndexSubset(_db))
		{
        }

        public int Count => m_subParent.Count;
			
		/// <summary>
		/// Example: with Count 5, position 0 reads the parent's position 4.
		/// </summary>
		public TIDBChessDatabase this[TIDBChessSubset _inx] => m_subParent[Count - 1 - _inx];

        public void OnDelete(IEnumerable<TIDBChessDatabase> _enuInx)
		{
			m_subParent.OnDelete(_enuInx);
		}

		public int Find(int _inx)
		{
			if(_inx < 0)
				return -1;

			int iPos = m_subParent.FindIndex(_inx);
			if(iPos < 0)
				return -1;

			// Converts the parent position to the reversed one: with Count 5, parent position 1
			// becomes 3.
			return m_subParent.Count - iPos - 1;
		}

		public void Dispose()
		{
		}
    }

	public class SubsetSerializer : IDataBufferSerializable
	{
		private IIndexSubset m_indexSubset;
		private readonly IChessDatabase m_db;

        /// <summary>
        /// Rebuilds a subset from the stream WriteToDataBuffer produces. It returns false for an
        /// unknown or non-subset type, or when no usable constructor exists.
        /// </summary>
        public bool ReadFromDataBuffer(DataBuffer _pDataBuf)
		{
				// NULL subset?
			if(_pDataBuf.ReadBool())
			{
				m_indexSubset = null;
				return true;
			}

			// Create instance of IndexSubset
			Type t = Type.GetType(_pDataBuf.ReadString(Encoding.UTF8));
			if(t == null || !typeof(IIndexSubset).IsAssignableFrom(t))
				return false;

			// Constructors are tried in this order: parameterless, then one taking IChessDatabase,
			// then one taking the database's concrete type. The last two apply only when a
			// database was supplied.
			var cis = t.GetConstructor(new Type[0]);
			if(cis != null)
				m_indexSubset = (IIndexSubset)cis.Invoke(null);
			else if(m_db != null)
			{
				cis = t.GetConstructor(new []{typeof(IChessDatabase)});
				if(cis != null)
					m_indexSubset = (IIndexSubset)cis.Invoke(new object[]{m_db});
				else
				{
					cis = t.GetConstructor(new []{m_db.GetType()});
					if(cis != null)
						m_indexSubset = (IIndexSubset)cis.Invoke(new object[]{m_db});
				};
			}

			if(m_indexSubset == null)
				return false;

			  // Recreate indexes, if any can
			if(m_indexSubset is IDataBufferSerializable)
				((IDataBufferSerializable)m_indexSubset).ReadFromDataBuffer(_pDataBuf);

			return true;
		}

		public void WriteToDataBuffer(DataBuffer _pDataBuf)
		{
			// Layout: a null flag, then the assembly-qualified type name in UTF-8, then the
			// subset's own data if it serializes itself.
			bool fNull = m_indexSubset == null;
			_pDataBuf.WriteBool(fNull);

			if(!fNull)
			{
				_pDataBuf.WriteString(m_indexSubset.GetType().AssemblyQualifiedName, Encoding.UTF8);
				if(m_indexSubset is IDataBufferSerializable)
					((IDataBufferSerializable)m_indexSubset).WriteToDataBuffer(_pDataBuf);
			}
		}

		/// <summary>
		/// Use this constructor for reading; the database is passed to constructors that require
		/// one.
		/// </summary>
		public SubsetSerializer(IChessDatabase _db)
		{
			m_db = _db;
		}

		/// <summary>
		/// Use this constructor for writing an existing subset.
		/// </summary>
		public SubsetSerializer(IIndexSubset _subset)
		{
			m_indexSubset = _subset;
		}

		public IIndexSubset IndexSubset => m_indexSubset;
    }
}
