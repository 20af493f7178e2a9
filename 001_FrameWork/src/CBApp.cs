/*
 * Gives frames one application object to call for frame handling, dialogs and lifecycle events.
 * Most calls are passed on unchanged to the UIControlFactory given to the constructor, and that
 * factory gets a back reference to this app. The device type and notification id are stored here
 * with plain getters and setters. CloseCurrentFrame, Close, OnActivated, OpenURL and
 * ReceivedRemoteNotification have empty bodies and do nothing unless a subclass overrides them.
 */
using System;


namespace FrameWork
{
	public class CBApp
	{
		/// <summary>
		/// Callback type that YesNo takes. The caller's object o is handed to the factory along
		/// with it, so o can carry context for the callback.
		/// </summary>
		public delegate void OnPrompt(int nAnswer, object o);
		protected UIControlFactory m_aControlFactory;        
		protected DeviceType m_aDeviceType;
		protected UIDevice m_aDevice;
		/// <summary>
		/// Starts as an empty string, so GetNotificationId returns "" rather than null before
		/// SetNotificationId is called.
		/// </summary>
		protected String strNotificationId = "";

		/// <summary>
		/// Leaves m_aControlFactory and m_aDevice null. A subclass must assign the factory before
		/// any forwarding method is used, or those calls throw NullReferenceException.
		/// </summary>
		public CBApp()
		{
		}

		public CBApp(UIControlFactory aControlFactory, UIDevice aDevice)
		{
			m_aControlFactory = aControlFactory;
			m_aDevice = aDevice;
            // Gives the factory its back reference to this app. aControlFactory must be non-null,
            // or this line throws.
            m_aControlFactory.m_aApp = this;
		}

		public UIControlFactory GetControlFactory()
		{
			return m_aControlFactory;
		}
        
        public UIDevice GetDevice()
		{
			return m_aDevice;
		}

		public virtual void ActivateFrame(CBFrame aFrame)
		{
			m_aControlFactory.OnActivateFrame(aFrame);
		}

        public virtual void SetFrameName(CBFrame aFrame, String strName)
        {
            m_aControlFactory.SetFrameName(aFrame, strName);
        }

		public virtual void AddFrame(CBFrame aFrame)
		{
			m_aControlFactory.CreateFrame(aFrame);
		}

		public virtual void DeleteFrame(CBFrame aFrame)
		{
			m_aControlFactory.DeleteFrame(aFrame);
		}

		public virtual void Push(CBFrame aFrame)
		{
			m_aControlFactory.Push(aFrame);
		}

        public virtual void Pop()
        {
            m_aControlFactory.Pop();
        }

		public virtual void PopAll()
		{
			m_aControlFactory.PopAll();
		}

		public virtual void DeleteAllFrames()
		{
			m_aControlFactory.DeleteAllFrames();
		}

		public virtual void ChangeTitle(string strCaption)
		{
			m_aControlFactory.ChangeTitle(strCaption);
		}

		public virtual void OnChangeFrame()
		{
			m_aControlFactory.OnChangeFrame();
		}

		public virtual void ToggleFullScreen()
		{
			m_aControlFactory.ToggleFullScreen();
		}


		public virtual void DispatchAction(Action anAction, bool bInThread)
		{
			m_aControlFactory.DispatchAction(anAction, bInThread);
		}


		public virtual void CloseCurrentFrame()
		{
		}

		public virtual CBFrame GetCurrentFrame()
		{
			return m_aControlFactory.GetCurrentFrame();
		}

		public virtual void Close()
		{
		}

		/// <summary>
		/// Shows the message the same way InfoMsg does and always returns true.
		/// </summary>
		public bool Alert(String strMsg)
		{
			m_aControlFactory.InfoMsg(strMsg);
			return (true);
		}

        public void YesNo(String strMsg, OnPrompt p, object o = null)
        {
            m_aControlFactory.YesNo(strMsg, p, o);
        }

        public void InfoMsg(String strMsg)
        {
            m_aControlFactory.InfoMsg(strMsg);
        }

        public void ShowEdit(String strMsg)
        {
            m_aControlFactory.ShowEdit(strMsg);
        }

		public virtual bool HasMenu()
		{
			return (true);
		}

        /// <summary>
        /// A null frame is ignored. Otherwise the frame goes to the factory with false as the
        /// second argument.
        /// </summary>
        public virtual void ShowFrameAsDialog(CBFrame aFrame)
        {
            if (aFrame != null)
            {
                m_aControlFactory.ShowFrameAsDialog(aFrame, false);
            }
        }

        public virtual void DidEnterBackground(object o)
        {
            m_aControlFactory.DidEnterBackground(o);
        }

        public virtual void WillEnterForeground(object o)
        {
            m_aControlFactory.WillEnterForeground(o);
        }

        public virtual void WillTerminate(object o)
        {
            m_aControlFactory.WillTerminate(o);
        }

        public virtual void OnResignActivation(object o)
        {
            m_aControlFactory.OnResignActivation(o);
        }

        /// <summary>
        /// Unlike the other lifecycle hooks, this one is not passed on to the factory.
        /// </summary>
        public virtual void OnActivated(object o)
        {

        }

        /// <summary>
        /// The constructors never set m_aDeviceType, so this returns the enum's default value until
        /// SetDeviceType is called.
        /// </summary>
        public DeviceType GetDeviceType()
        {
            return m_aDeviceType;
        }

        public void SetDeviceType(DeviceType aDeviceType)
        {
            m_aDeviceType = aDeviceType;
        }

        public virtual void OpenURL(String str, object o)
        {
        }

        public String GetNotificationId()
        {
            return strNotificationId;
        }

        public virtual void SetNotificationId(String strId)
        {
            strNotificationId = strId;
        }
        
        public virtual void ReceivedRemoteNotification()
		{
        }
	}
}
