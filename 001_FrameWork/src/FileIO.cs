/*
 * Minimal file I/O base exposing a status code that defaults to zero.
 */
namespace FrameWork
{
	public class FileIO
	{

		private int nStatus;

		public virtual int GetStatus()
		{ return this.nStatus; }

		public FileIO() { }

	};
}
