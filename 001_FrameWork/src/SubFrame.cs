/*
 * A node in the layout tree that LayoutManager walks. It holds child nodes or controls, an
 * orientation that picks the split direction, and a desired size that defaults to 320 by 400.
 */
using System.Collections.Generic;


namespace FrameWork
{
	public class SubFrame
	{
        public enum SubFrameOrientation
        {
            None,
            Horizontal,
            Vertical
        };

		public SubFrame()
		{
			DesiredWidth = 320;
			DesiredHeight = 400;
		}

		public float DesiredWidth{ get; set; }

		public float DesiredHeight{ get; set; }

		public List <UICustomControl> m_vecControls = new List<UICustomControl>();
		public List <SubFrame> m_vecChildren = new List<SubFrame>();

		public void Add(UICustomControl aControl)
		{
			m_vecControls.Add(aControl);
		}

		public void Add(SubFrame aFrame)
		{
			m_vecChildren.Add(aFrame);
		}

        /// <summary>
        /// Defaults to None, which LayoutManager treats the same as Vertical.
        /// </summary>
        public SubFrameOrientation Orientation { get; set; }
	}
}
