/*
 * Empty class with only a public parameterless constructor and no members.
 */
namespace FrameWork
{
	public class CBStream
	{
		public CBStream() { }
	}
}
