/*
 * Abstract CBFrame subtype. It only passes the name to the base constructor.
 */
using System;


namespace FrameWork
{
	public abstract class CBListFrame : CBFrame
	{

		public CBListFrame(String _strName) : base(_strName)
		{
		}
	}
}
