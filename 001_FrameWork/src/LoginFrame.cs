/*
 * Defines the login screen frame, which cannot be closed, has no menu, and whose command manager
 * registers one LogoCommand. CreatePanes builds the login control and forwards its login, create
 * and hint actions through the frame's events, while help and feedback open frames of their own.
 */
using System;

namespace FrameWork
{
	public class LoginCommandManager : CommandManager
    {
        public LoginCommandManager(LoginFrame aFrame) : base(aFrame)
        {
			AddCommand(new LogoCommand());
		}
	}

	public class LoginCommand : CBCommand
    {
        public LoginFrame GetLoginFrame()   { return aFrame as LoginFrame; }
	}

    public class YourIdEventArgs : EventArgs
    {
        public YourIdEventArgs() : base() { }
    }

	public class LoginFrame : CBFrame
	{
		#region overrides
		public override string GetImageName() { return "LoginFrame32.png"; }
		public override bool CanClose() { return false; }
		public override MenuRoot CreateMenu() { return null; }
		public override CommandManager CreateCommandManager() { return new LoginCommandManager(this); }
        #endregion

        public event OnLoginAsUser OnUser;
		public event OnLoginAsUser OnCreate;
        public event OnLoginAsUser OnHint;

		protected UILogin cLoginControl;
		private WebFrame aPDFFrame;

		public LoginFrame(string strName) : base(strName) { }
		public override void CreatePanes()
		{
			cLoginControl = cbApp.GetControlFactory().CreateLoginControl();
            // OnUser is invoked without a null check, so a handler must be attached before the
            // user logs in. The user name is then saved as the User config entry.
            cLoginControl.OnLoginAsUserHandler += (strUser, strPassword, aLoginMode) => { OnUser(strUser, strPassword, aLoginMode); cbApp.GetDevice().WriteConfig("User", strUser); };
            // Create and hint are raised only when a handler is attached, and both pass LOGIN_USER
            // as the mode.
            cLoginControl.OnLoginCreateHandler += (strUser, strPassword) => { if (OnCreate != null) OnCreate(strUser, strPassword, LoginMode.LOGIN_USER); };
			cLoginControl.OnLoginHintHandler   += (strUser, strPassword) => { if (OnHint != null)   OnHint  (strUser, strPassword, LoginMode.LOGIN_USER); };
			cLoginControl.OnLoginHelpHandler += () => {
                // Opens one PDF when the language setting is exactly Deutsch and the other PDF in
                // every other case.
                if (Settings.strLanguage.Equals("Deutsch"))
                    aPDFFrame = new WebFrame("HELP", "Docu/ElrarelD.pdf", false);
                else
                    aPDFFrame = new WebFrame("HELP", "Docu/ElrarelE.pdf", false);
                cbApp.Push(aPDFFrame);
            };
            cLoginControl.OnLoginFeedbackHandler += () => { 
                var feedbackFrame = new FeedbackFrame("Feedback");
                cbApp.GetControlFactory().ShowFrameAsDialog(feedbackFrame, false);
            };

			m_aFrame.AddFreeSpacePane(new PaneData(Messages.Mess("M_LOGIN"), cLoginControl));
		}

		/// <summary>
		/// Bit flags: GUEST is 1, NORMAL 2, CREATE 4 and UPGRADE 8, so GUEST|CREATE is 5.
		/// </summary>
		[Flags]
		public enum LoginFlags : int
		{
			LoginFlags_NONE   = 0,
			LoginFlags_GUEST  = 1 << 0,
			LoginFlags_NORMAL = 1 << 1,
			LoginFlags_CREATE = 1 << 2,
			LoginFlags_UPGRADE = 1 << 3
		}

        public void OnRememberMe()  {}


		/// <summary>
		/// Relies on CreatePanes having already created cLoginControl.
		/// </summary>
		public override void SetSettings()
		{
			base.SetSettings();
			cLoginControl.SetLanguage();
		}

	}
}
