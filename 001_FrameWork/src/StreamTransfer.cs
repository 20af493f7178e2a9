/*
 * In-memory pipe: TwoSideStream holds one growable byte array with a read index and a write index,
 * exposed through Output for writing and Input for reading. Write appends under a lock and wakes a
 * waiting reader; Read blocks until bytes are present or the pipe is closed, then returns what is
 * there. Closing Output marks the pipe closed, so a blocked reader returns 0 once the data is
 * drained. WriteSection brackets a DataBuffer with BeginSizedWrite and EndSizedWrite for a using
 * block.
 */
using System;
using System.IO;
using System.Threading;

namespace FrameWork
{
	#region TwoSideStream

	public class TwoSideStream
	{

		/// <summary>
		/// The array starts empty and gets 1024 spare bytes whenever a write needs a new one;
		/// CheckJunk shrinks it once more than 64 KB is unused.
		/// </summary>
		private const int START_BUFF_SIZE = 0;

		private const int ADD_BUFF_SIZE = 1024;

		private const int MAX_UNUSED = 64 * 1024;


		private byte[] m_arrData = new byte[START_BUFF_SIZE];

		/// <summary>
		/// Bytes from m_pRdr up to m_pWri are unread; both indexes go back to 0 whenever data is
		/// moved to the front.
		/// </summary>
		private int m_pRdr;

		private int m_pWri;

		/// <summary>
		/// Set by Write into an empty buffer and by Close; Read resets it before waiting.
		/// </summary>
		private readonly AutoResetEvent m_evtSmthng = new AutoResetEvent(false);

		private bool m_bClosed;

		private const string TAG = "TwoSideStream";


		/// <summary>
		/// Reading end given out as Input; its Write also feeds the pipe, and its Close does not
		/// mark the pipe closed.
		/// </summary>
		private class InputStream : Stream
		{


			private TwoSideStream m_buf;


			public InputStream(TwoSideStream _buf)
			{
				m_buf = _buf;
			}

			public override void Flush()
			{
				throw new NotImplementedException();
			}

			public override long Seek(long offset, SeekOrigin origin)
			{
				throw new NotImplementedException();
			}

			public override void SetLength(long value)
			{
				throw new NotImplementedException();
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				return m_buf.Read(buffer, offset, count);
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				m_buf.Write(buffer, offset, count);
			}

			public override bool CanRead { get { return true; } }

			public override bool CanSeek { get { return false; } }

			public override bool CanWrite { get { return false; } }

			public override long Length { get { return 0; } }

			public override long Position { get { return 0; } set { throw new Exception("NOTHING"); } }

			public override void Close()
			{
				base.Close();
			}
		}

		/// <summary>
		/// Writing end given out as Output; closing it closes the pipe, which ends blocked reads
		/// once data runs out.
		/// </summary>
		private class OutputStream : Stream
		{


			private TwoSideStream m_buf;


			public OutputStream(TwoSideStream _buf)
			{
				m_buf = _buf;
			}

			public override void Flush()
			{
			}

			public override long Seek(long offset, SeekOrigin origin)
			{
				throw new NotImplementedException();
			}

			public override void SetLength(long value)
			{
				throw new NotImplementedException();
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				throw new NotImplementedException();
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				m_buf.Write(buffer, offset, count);
			}

			public override bool CanRead { get { return false; } }

			public override bool CanSeek { get { return false; } }

			public override bool CanWrite { get { return true; } }

			public override long Length { get { return 0; } }

			public override long Position { get { return 0; } set { throw new Exception("NOTHING"); } }

			public override void Close()
			{
				m_buf.Close();
			}

		}


		public Stream Input { get; }

		public Stream Output { get; }

		public TwoSideStream()
		{
			Input = new InputStream(this);
			Output = new OutputStream(this);
		}

		private static void FastCopy(Array src, int srcOffset, Array dst, int dstOffset, int count)
		{
			Buffer.BlockCopy(src, srcOffset, dst, dstOffset, count);
		}


		/// <summary>
		/// Copies up to count unread bytes and returns their number, returns 0 when empty and
		/// closed, else waits and retries; with 10 unread and count 4 it returns 4 and leaves 6.
		/// The event is reset before the lock is released, so a Write landing after the release
		/// sets it again and the wait cannot miss it.
		/// </summary>
		private int Read(byte[] buffer, int offset, int count)
		{
			while (true)
			{
				Monitor.Enter(this);
				if (m_pRdr < m_pWri)
				{
					int newRd = Math.Min(m_pWri - m_pRdr, count);
					FastCopy(m_arrData, m_pRdr, buffer, offset, newRd);
					m_pRdr += newRd;
					CheckJunk();
					Monitor.Exit(this);
					return newRd;
				}
				if (m_bClosed)
				{
					Monitor.Exit(this);
					return 0;
				}
				m_evtSmthng.Reset();
				Monitor.Exit(this);
				m_evtSmthng.WaitOne();
			}
		}

		/// <summary>
		/// The data fits after m_pWri, fits once unread bytes move to index 0, or needs a new array
		/// of unread + count + 1024 bytes. A 100-byte array with m_pRdr 60 and m_pWri 90 taking 50
		/// bytes has 10 free at the end but 70 with the move, so 30 unread bytes go to the front
		/// and the write ends at 80.
		/// </summary>
		private void Write(byte[] buffer, int offset, int count)
		{
			lock (this)
			{
				// A reader waits only when nothing is unread, so only a write into an empty buffer
				// needs to signal.
				bool signal = (m_pWri == m_pRdr);

				int aliasWriteRemain = m_arrData.Length - m_pWri;
				int aliasReaderBeginReserved = (m_pRdr + aliasWriteRemain);

				if (aliasWriteRemain >= count)//case1 write normally
				{
					FastCopy(buffer, offset, m_arrData, m_pWri, count);
					m_pWri += count;
				}
				else if (aliasReaderBeginReserved >= count)//case2 move reader to begin and write
				{
					FastCopy(m_arrData, m_pRdr, m_arrData, 0, m_pWri - m_pRdr);
					m_pWri -= m_pRdr;
					m_pRdr = 0;

					FastCopy(buffer, offset, m_arrData, m_pWri, count);
					m_pWri += count;
				}
				else//case3 realloc
				{
					byte[] obj = new byte[(m_pWri - m_pRdr) + count + ADD_BUFF_SIZE];

					FastCopy(m_arrData, m_pRdr, obj, 0, m_pWri - m_pRdr);
					m_pWri -= m_pRdr;
					m_pRdr = 0;

					m_arrData = obj;
					FastCopy(buffer, offset, m_arrData, m_pWri, count);
					m_pWri += count;
				}

				if (signal) m_evtSmthng.Set();
			}
		}

		/// <summary>
		/// Setting the event wakes a reader blocked in Read, which sees the flag and returns 0 once
		/// unread bytes are gone.
		/// </summary>
		private void Close()
		{
			lock (this)
			{
				m_bClosed = true;
				m_evtSmthng.Set();
			}
		}


		/// <summary>
		/// Runs after each read; unused space is the consumed prefix plus the free tail. A
		/// 70000-byte array with m_pRdr 69000 and m_pWri 69500 has 69500 unused, above 65536, so
		/// the 500 unread bytes move into a new 1524-byte array.
		/// </summary>
		private void CheckJunk()
		{
			int aliasArrLen = m_arrData.Length;
			int aliasUnusedLen = m_pRdr + (aliasArrLen - m_pWri);

			if (aliasUnusedLen > MAX_UNUSED)
			{
				int obj = (m_pWri - m_pRdr);
				byte[] _obj = new byte[obj + ADD_BUFF_SIZE];

				FastCopy(m_arrData, m_pRdr, _obj, 0, obj);

				m_arrData = _obj;
				m_pWri = obj;
				m_pRdr = 0;

			}
		}

	}

	#endregion

	#region WriteSection

	/// <summary>
	/// Calls BeginSizedWrite on construction and EndSizedWrite on the first Dispose; later Dispose
	/// calls do nothing because the buffer reference is cleared.
	/// </summary>
	public class WriteSection : IDisposable
	{
		public WriteSection(DataBuffer _bf)
		{
			bf = _bf;
			bf.BeginSizedWrite();
		}

		private void End()
		{
			if (bf != null)
			{
				bf.EndSizedWrite();
				bf = null;
			}
		}

		public void Dispose()
		{
			End();
		}

		private DataBuffer bf;

	}

	#endregion
}
