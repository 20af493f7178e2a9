/*
 * Pairs a pane name with its UIControl and one LayoutPosition each for portrait and landscape.
 * DockInToolbar starts as false.
 */
namespace FrameWork
{
	public class PaneData
	{
		public PaneData(string _strName, UIControl _rUserControl)
		{
			strName = _strName;
			rUserControl = _rUserControl;
			// The default position is (0,0), with 20 as width and 100 as height, in both
			// orientations.
			Portrait = new LayoutPosition (0, 0, 20, 100);
			Landscape = new LayoutPosition (0, 0, 20, 100);
			DockInToolbar = false;
		}

		public PaneData(string _strName, UIControl _rUserControl, float desWidth, float desHeight)
		{
			strName = _strName;
			rUserControl = _rUserControl;
			DockInToolbar = false;
			// Two separate LayoutPosition objects with equal values, so editing one orientation
			// leaves the other unchanged.
			Portrait = new LayoutPosition (0, 0, desWidth, desHeight);
			Landscape = new LayoutPosition (0, 0, desWidth, desHeight);
		}


		public string strName{ get; set;}
		public bool DockInToolbar{ get; set;}
		public UIControl rUserControl{ get; set;}
		public LayoutPosition Portrait{ get; set;}
		public LayoutPosition Landscape{ get; set;}

	}
}
