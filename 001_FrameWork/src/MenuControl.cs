/*
 * Abstract base for menu entries. Subclasses fill the protected name, image, message key, tooltip
 * key, click handler and command, and these getters expose them. GetTooltip passes the key through
 * Messages.Mess, while GetMessage returns the stored value unchanged.
 */
using System;


namespace FrameWork
{
	public abstract class MenuControl
	{
		protected System.EventHandler m_anEvent;
		protected string m_aMessage;
		protected string m_aTooltip;
		protected CBCommand m_aCommand;
		protected string m_strImage = "";
		protected string m_strName = "";

		public MenuControl()
		{
		}

		public string GetName()
		{
			return m_strName;
		}

		public string GetImage()
		{
			return m_strImage;
		}

		public System.EventHandler GetOnClickEvent()
		{
			return m_anEvent;
		}

		public String GetTooltip()
		{
			return Messages.Mess(m_aTooltip);
		}

		public String GetMessage()
		{
			return (m_aMessage);
		}

		public CBCommand Command
		{
			get{ return m_aCommand; }
		}
	}
}
