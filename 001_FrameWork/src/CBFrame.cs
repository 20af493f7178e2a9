/*
 * Base class for a screen. A subclass supplies the image name, panes, menu, close check and
 * command manager, and requests such as activation, closing, popping and full screen go through
 * cbApp. cbApp must therefore be set before those methods are called. Menus are built from
 * MenuSection and MenuControl objects, and Execute dispatches to the frame's own CommandManager by
 * command id.
 */
using System;


namespace FrameWork
{
	public abstract class CBFrame
	{
		public delegate void DestroyHandler(); 
		public event DestroyHandler OnDestroy;
        public int nRelativeHeightFirstItem = 12;
		public CBFrame(String _strName)
		{
			strName = _strName;
			// CreateCommandManager is a virtual call made during base construction, so the
			// override runs before the subclass constructor body has run.
			m_pCommandManager = CreateCommandManager();
		}

		public enum DockPosition
		{
			DockedLeft,
			DockedBottom,
			DockedRight,
			DockedTop,
		};

		public enum PaneOrientation
		{
			PANEORIENTATION_HORIZONTAL,
			PANEORIENTATION_VERTICAL,
		};

		public virtual void VisibleAfterPop()
		{
		}

		public String strName{ get; set; }
		public object objContent{ get; set; }
		public CBApp cbApp{ get; set; }

		public UIFrame m_aFrame;
		public CommandManager m_pCommandManager;

		public UIMenuFactory m_aMenuFactory;

		public virtual MenuSection CreateLogoSection()
		{
			// The section title is localized through Messages.Mess. The LogoCommand does not pass
			// through CommandManager.AddCommand, so this method never sets its aFrame.
			MenuSection aResult = new MenuSection (Messages.Mess ("M_VELLAZA"));
			aResult.Add(new ButtonMenuControl("Logo", new LogoCommand ()));
			return aResult;
		}

        public virtual MenuSection CreatePanesSection()
		{
			// The panes section starts empty, and subclasses add controls to it.
			MenuSection aResult = new MenuSection (Messages.Mess ("M_PANES"));
            return (aResult);
		}

		public abstract string GetImageName();

		public abstract void CreatePanes();

		public string m_strToolTip;

		public abstract MenuRoot CreateMenu();

		public abstract bool CanClose();

		public virtual void OnActivate()
		{
		}

		public void ActivateFrame(CBFrame aFrame)
		{
			cbApp.ActivateFrame(aFrame);
		}

        public void SetFrameName(CBFrame aFrame, String strName)
        {
            cbApp.SetFrameName(aFrame, strName);
        }

        /// <summary>
        /// An id with no matching command does nothing. If two commands share an id, only the first
        /// one added runs.
        /// </summary>
        public void Execute(int nId)
		{
			m_pCommandManager.Execute(nId);
		}

		public abstract CommandManager CreateCommandManager();

		/// <summary>
		/// Deletes the frame through the app only when CanClose returns true. Otherwise the call
		/// has no effect.
		/// </summary>
		public virtual void Close()
		{
			if (CanClose ()) {
				cbApp.DeleteFrame (this);
			}
		}

		public virtual void Cleanup()
		{
		}


		public virtual void Pop()
		{
			cbApp.Pop ();
		}

		/// <summary>
		/// OnDestroy subscribers run before the UI frame is destroyed. A null m_aFrame is skipped.
		/// </summary>
		public virtual void Destroy()
		{
			if (OnDestroy != null) {
				OnDestroy ();
			}
			if (m_aFrame != null) {
				m_aFrame.Destroy ();
			}
		}

		public void FullScreen()
		{
			cbApp.ToggleFullScreen();
		}

		public void SetToolTip(String strToolTip)
		{
			m_strToolTip = strToolTip;
		}

		public String GetToolTip()
		{
			return m_strToolTip;
		}

		public bool m_bIsDialog;

		public virtual void ExecuteCodeInBackground()
		{

		}

		public virtual void WillTerminate()
		{

		}

		public virtual void SwipeRight()
		{

		}

		public virtual void SwipeLeft()
		{

		}

		public virtual void OnOrientationChanged(String strOrientation)
		{

		}

        public virtual void SetSettings()
        {

        }
	}
}
