/*
 * Hosts a password-change control built from the old password and authentication data, and passes
 * the control's close event on to its own subscribers with the new password. The frame has no menu
 * and no command manager.
 */
namespace FrameWork
{
	public class NewPasswordFrame : CBFrame
	{
		UINewPassword m_cNewPasswordControl;
		public event UINewPassword.PasswordDialogClosedHandler OnDialogClosed;
		string rStrOldPW = "";
		AuthenticationData rAD = new AuthenticationData();
		
		public NewPasswordFrame(string rStrOldPW, AuthenticationData rAD, string strFrame) : base(strFrame)
		{
			this.rStrOldPW = rStrOldPW;
			this.rAD = rAD;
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
			// The control exists only after CreatePanes, so OnDialogClosed can fire only after the
			// panes are built.
			m_cNewPasswordControl = cbApp.GetControlFactory().CreateNewPasswordControl(rStrOldPW, rAD);
			m_cNewPasswordControl.OnDialogClosed += OnThisDialogClosed;
			m_aFrame.AddFreeSpacePane(new PaneData("Games", m_cNewPasswordControl));
		}
		
		public override MenuRoot CreateMenu()
		{
			return null;
		}
		
		public override CommandManager CreateCommandManager()
		{
			return null;
		}
		
		/// <summary>
		/// Relays the password to subscribers and does nothing when there are none.
		/// </summary>
		public void OnThisDialogClosed(string strPassword)
		{
			if (OnDialogClosed != null)
			{
				OnDialogClosed(strPassword);
			}
		}
	}
}
