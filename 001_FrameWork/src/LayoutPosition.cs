/*
 * Stores a desired x, y, width and height as four settable floats. The constructor takes them in
 * that order, which differs from the order the properties are declared in.
 */
namespace FrameWork
{
	public class LayoutPosition
	{
		public LayoutPosition(float x, float y, float w, float h)
		{
			rDesiredPositionX = x;
			rDesiredPositionY = y;
			rDesiredWidthPerc = w;
			rDesiredHeightPerc = h;
		}

		public float rDesiredWidthPerc{ get; set; }

		public float rDesiredHeightPerc{ get; set; }

		public float rDesiredPositionX{ get; set; }

		public float rDesiredPositionY{ get; set; }
	}
}
