/*
 * Shows the user-data editing control in a frame whose CanClose returns false, so the frame ends
 * through the control's own close event. CreatePanes builds the control from the local player item
 * and the nickname flag, hooks its close event and adds it as a pane. On close, the result code
 * goes to this frame's subscribers before the frame destroys itself and the control.
 */
namespace FrameWork
{
  public class ChangeUserDataFrame : CBFrame
  {
    public ChangeUserDataFrame(PlayerItem pLocalPlayerItem, bool bEditNickname, string strFrame)
      : base(strFrame) 
    {
      this.pLocalPlayerItem = pLocalPlayerItem;
      this.bEditNickname = bEditNickname;
    }
    #region variables
    PlayerItem pLocalPlayerItem;
    bool bEditNickname;
    UIEditUserData m_cChangeUserDataControl;
    #endregion 
    
    public event UIEditUserData.DialogClosedHandler OnDialogClosed;

    public override string GetImageName()
    {
      return "LobbyFrame32.png";
    }
    
    public override bool CanClose()
    {
      return false;
    }

    public override void CreatePanes()
    {
      m_cChangeUserDataControl = cbApp.GetControlFactory().CreateEditUserDataControl(pLocalPlayerItem, bEditNickname);
	    m_cChangeUserDataControl.OnDialogClosed += new FrameWork.UIEditUserData.DialogClosedHandler(OnThisDialogClosed); 
      m_aFrame.AddFreeSpacePane(new PaneData("Games", m_cChangeUserDataControl));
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
      if(OnDialogClosed!=null)
	      OnDialogClosed(nResult);
      Destroy();
    }

    public override void Destroy()
    {
      base.Destroy();
      // The control field is used here without a null check, so this needs CreatePanes to have run
      // and Destroy not to have run yet.
      m_cChangeUserDataControl.Destroy();
      m_cChangeUserDataControl = null;
    }
  }
}
