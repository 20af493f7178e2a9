/*
 * Places a tree of SubFrame nodes onto a width-by-height area. Each node's rectangle is split
 * evenly among its children, or, for a leaf, among its controls. Each control then gets an inset
 * rectangle and is handed to the matching Create method. The Create methods and Clear are empty
 * here, so a subclass builds the real platform controls. width and height must be set before
 * CreateControls is called.
 */
using System;


namespace FrameWork
{
	public class LayoutManager
	{
		protected CommandManager aCommandManager;

		public LayoutManager(SubFrame aRoot, CommandManager aCommandManager)
		{
			this.aCommandManager = aCommandManager;
			this.aRoot = aRoot;
		}

		public double height{ get; set; }

		public double width{ get; set; }

		private SubFrame aRoot;

		public void CreateControls(object aContainer)
		{
			// Runs at the start of every layout pass, so a subclass can remove the controls from
			// the previous pass first.
			Clear ();
			// When the root's desired size fits, it is centred at that size. For example, an
			// 800x600 area with a 320x400 root starts at (240,100) with size 320x400. If the root
			// does not fit, it fills the whole area, with no aspect ratio kept.
			if (aRoot.DesiredWidth <= width && aRoot.DesiredHeight <= height) {
				DoLayout (aContainer, aRoot, (width - aRoot.DesiredWidth) / 2, (height - aRoot.DesiredHeight) / 2, aRoot.DesiredWidth, aRoot.DesiredHeight);
			} else {
				DoLayout (aContainer, aRoot, 0, 0, width, height);
			}
		}

		private void DoLayout(object aContainer, SubFrame aFrame, double startx, double starty, double w, double h)
		{
			// A node with children ignores its own controls. Horizontal splits the width into
			// equal columns; Vertical and None both stack equal rows. For example, a horizontal
			// node 300 wide with three children gives x offsets 0, 100 and 200, each 100 wide.
			if (aFrame.m_vecChildren.Count > 0) {
				int i = 0;
				foreach (SubFrame aChild in aFrame.m_vecChildren) {
					if (aFrame.Orientation == SubFrame.SubFrameOrientation.Horizontal) {
						DoLayout (aContainer, aChild, startx + i / (double)aFrame.m_vecChildren.Count * w, starty, w / aFrame.m_vecChildren.Count, h);
					} else {
						DoLayout (aContainer, aChild, startx, starty + i / (double)aFrame.m_vecChildren.Count * h, w, h / aFrame.m_vecChildren.Count);
					}
					i++;
				}
			} else {
				// A leaf with no controls adds nothing. The split uses the same orientation rule
				// as for child nodes.
				int i = 0;
				foreach (UICustomControl aControl in aFrame.m_vecControls) {
					if (aFrame.Orientation == SubFrame.SubFrameOrientation.Horizontal) {
						AddControl (aContainer, aControl, startx + i / (double)aFrame.m_vecControls.Count * w, starty, w / aFrame.m_vecControls.Count, h);
					} else {
						AddControl (aContainer, aControl, startx, starty + i / (double)aFrame.m_vecControls.Count * h, w, h / aFrame.m_vecControls.Count);
					}
					i++;
				}
			}
		}

		private void AddControl(object aContainer, UICustomControl aControl, double x, double y, double w, double h)
		{
			// Each control gets 10% of its cell as margin on every side and 80% as its size. For
			// example, a 100x50 cell at (0,0) becomes (10,5) with size 80x40. Controls of any type
			// not tested here are skipped.
			if (aControl is UITextButton) {
				CreateUITextButton (aContainer, aControl as UITextButton, x + w * 0.1, y + h * 0.1, w * 0.8, h * 0.8);
				return;
			}
			if (aControl is UITextEdit) {
				CreateUITextEdit (aContainer, aControl as UITextEdit, x + w * 0.1, y + h * 0.1, w * 0.8, h * 0.8);
				return;
			}
			if (aControl is UITextLabel) {
				CreateUITextLabel (aContainer, aControl as UITextLabel, x + w * 0.1, y + h * 0.1, w * 0.8, h * 0.8);
				return;
			}
			if (aControl is UIImageLabel) {
				CreateUIImageLabel (aContainer, aControl as UIImageLabel, x + w * 0.1, y + h * 0.1, w * 0.8, h * 0.8);
				return;
			} 	
			if (aControl is UICheckBox) {
				CreateUICheckBox (aContainer, aControl as UICheckBox, x + w * 0.1, y + h * 0.1, w * 0.8, h * 0.8);
				return;
			}		
		}

		public virtual void Clear()
		{
		}

		public virtual void CreateUITextButton(object aContainer, UITextButton aButton, double x, double y, double w, double h)
		{
		}

		public virtual void CreateUITextEdit(object aContainer, UITextEdit aEdit, double x, double y, double w, double h)
		{
		}

		public virtual void CreateUITextLabel(object aContainer, UITextLabel aTextLabel, double x, double y, double w, double h)
		{
		}

		public virtual void CreateUIImageLabel(object aContainer, UIImageLabel aTextLabel, double x, double y, double w, double h)
		{
		}

		public virtual void CreateUICheckBox(object aContainer, UICheckBox aTextLabel, double x, double y, double w, double h)
		{
		}

	}
}
