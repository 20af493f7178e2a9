/*
 * Parameter class with only an empty constructor. It carries no data.
 */
namespace FrameWork
{
	public class FrameParams
	{
		public FrameParams ()
		{
		}
	}
}
