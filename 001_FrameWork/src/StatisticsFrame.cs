/*
 * Shows a StatisticsData snapshot in one server-statistics pane, with a Home menu built from the
 * frame's panes. LobbyFrame.ShowStatistics creates and pushes it, and Destroy frees the control
 * before the base teardown.
 */
namespace FrameWork
{
	public class StatisticsFrame : CBFrame
	{
		UIServerStatistics m_cSSControl;
		StatisticsData aSD;
		
		public StatisticsFrame(string strFrame, StatisticsData aSD) : base(strFrame)
		{
			this.aSD = aSD;
		}
		
		public override string GetImageName()
		{
			return "LobbyFrame32.png";
		} // End of OnGetImageName
		
		public override bool CanClose()
		{
			return true;
		}
		
		// and now the pane...
		public override void CreatePanes()
		{
			m_cSSControl = cbApp.GetControlFactory().CreateServerStatisticsControl(aSD);
			m_aFrame.AddFreeSpacePane(new PaneData("Games", m_cSSControl));
		}
		
		public override MenuRoot CreateMenu()
		{
			MenuRoot pRoot = new MenuRoot();
			MenuGroup pGroup = new MenuGroup(Messages.Mess("M_HOME"));
			pGroup.Add(CreatePanesSection());
			// Now we are done - finish and return our structure.
			pRoot.Add(pGroup);
			return pRoot;
		}
		
		public override CommandManager CreateCommandManager()
		{
			return new StatisticsCommandManager(this);
		}
		
		public override void Close()
		{
			base.Close();
		}
		
		public override void Destroy()
		{
			// The field is cleared after Destroy, so a second Destroy call skips the control.
			if (m_cSSControl != null)
			{
				m_cSSControl.Destroy();
				m_cSSControl = null;
			}
			base.Destroy();
		}
	}
}
