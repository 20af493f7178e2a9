using System.Text;

namespace FrameWork
{
	/// <summary>
	/// The default single-byte string encoding: the framework's byte encoding (Latin-1 byte to char).
	/// </summary>
	public static class Dummy1252
	{
		public static Encoding Instance => ByteEncoding.Instance;
	}
}
