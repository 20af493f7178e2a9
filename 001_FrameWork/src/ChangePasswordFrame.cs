/*
 * Hosts the password-change control in a frame that may be closed. CreatePanes asks the control
 * factory for a control built from the old password and authentication data, subscribes to its
 * close event and adds it as a free-space pane. When the control closes, this frame passes the
 * result code to its own OnDialogClosed subscribers and then destroys itself and the control.
 */
namespace FrameWork
{
  public class ChangePasswordFrame : CBFrame
  {
    public ChangePasswordFrame(string rStrOldPW, AuthenticationData rAD, string strFrame)
      : base(strFrame)
    {
      this.rStrOldPW = rStrOldPW;
      this.rAD = rAD;
    }
    
    #region variables
    string rStrOldPW = "";
    AuthenticationData rAD = new AuthenticationData();
    UIChangePassword m_cChangePasswordControl;
    #endregion

    public event UIEditUserData.DialogClosedHandler OnDialogClosed;

    public override string GetImageName()
    {
      return "LobbyFrame32.png";
    }

    public override bool CanClose()
    {
      return true;
    }
    public override void CreatePanes()
    {
      m_cChangePasswordControl = cbApp.GetControlFactory().CreateChangePasswordControl(rStrOldPW, rAD);
      m_cChangePasswordControl.OnDialogClosed += new FrameWork.UIEditUserData.DialogClosedHandler(OnThisDialogClosed);
      m_aFrame.AddFreeSpacePane(new PaneData("Games", m_cChangePasswordControl));
    }

    public override MenuRoot CreateMenu()
    {
      return null;
    }

    public override CommandManager CreateCommandManager()
    {
      return null;
    }

    public void OnThisDialogClosed(int nResult)
    {
      if (OnDialogClosed != null)
        OnDialogClosed(nResult);
      Destroy();
    }

    public override void Destroy()
    {
      base.Destroy();
      // The control is null before CreatePanes has run and after an earlier Destroy, so this check
      // skips it in those cases.
      if (m_cChangePasswordControl != null)
      {
        m_cChangePasswordControl.Destroy();
        m_cChangePasswordControl = null;
      }
    }
  }
}
