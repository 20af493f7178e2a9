/*
 * Concrete kinds of menu entry. The four button variants copy their text and tooltip keys from the
 * CBCommand they wrap. The label, edit, switch, drop-down and combo-box variants take their name
 * and message directly, and the switch, drop-down and combo-box also store an EventHandler. Only
 * TextImageButtonMenuControl sets an image; every other kind keeps the empty default.
 */
using System;
using System.Collections.Generic;


namespace FrameWork
{

	public class ButtonMenuControl : MenuControl
	{
		public ButtonMenuControl(string strName, CBCommand aCommand)
		{
			m_strName = strName;
			// aCommand must be non-null, since its fields are read right away. The same holds for
			// the other button variants.
			m_aTooltip = aCommand.nTooltipId;
			m_aMessage = aCommand.nTextId;
			m_aCommand = aCommand;
		}
	}


	public class PredefinedButtonMenuControl : MenuControl
	{
		public PredefinedButtonMenuControl(PredefinedButton aButtonType, CBCommand aCommand)
		{
			// The name is the enum member's name, as given by ToString.
			m_strName = aButtonType.ToString();
			m_aTooltip = aCommand.nTooltipId;
			m_aMessage = aCommand.nTextId;
			m_aCommand = aCommand;
		}
	}

	public class ImageButtonMenuControl : MenuControl
	{
		public ImageButtonMenuControl(string strName, CBCommand aCommand)
		{
			m_strName = strName;
			m_aTooltip = aCommand.nTooltipId;
			m_aMessage = aCommand.nTextId;
			m_aCommand = aCommand;
		}
	}

	public class TextImageButtonMenuControl : MenuControl
	{
		public TextImageButtonMenuControl(string strName, string strImage, CBCommand aCommand)
		{
			m_strImage = strImage;
			m_strName = strName;
			m_aTooltip = aCommand.nTooltipId;
			m_aMessage = aCommand.nTextId;
			m_aCommand = aCommand;
		}
	}

	public class LabelMenuControl : MenuControl
	{
		public LabelMenuControl(string strName, string strMessageId)
		{
			m_strName = strName;
			// Has no command or tooltip. The message id is stored as given.
			m_aMessage = strMessageId;
		}
	}

	public class EditMenuControl : MenuControl
	{
		public EditMenuControl(string strName)
		{
			// Text starts as an empty string, not null.
			Text = "";
			m_strName = strName;
		}

		public string Text{ get; set; }
	}

	public class SwitchMenuControl : MenuControl
	{
		public SwitchMenuControl(string strName, string aMessage, System.EventHandler aClickEvent)
		{
			m_strName = strName;
			m_anEvent = aClickEvent;
			m_aMessage = aMessage;
		}

		/// <summary>
		/// Not set by the constructor, so it starts as false.
		/// </summary>
		public bool IsChecked{ get; set; }
	}

	public class DropDownMenuControl : MenuControl
	{
		private List<string> m_vecItems = new List<string>();

		public DropDownMenuControl(string strName, string aMessage, List<string> vecItems, System.EventHandler aClickEvent, String aTooltip)
		{
			m_strName = strName;
			m_anEvent = aClickEvent;
			m_aTooltip = aTooltip;
			// Keeps the caller's list by reference, replacing the list from the field initializer.
			// Later changes the caller makes to that list show up in Count and GetItem. GetItem
			// throws ArgumentOutOfRangeException outside 0 to Count()-1, and SelectedIndex starts
			// at 0 without being checked against the list.
			m_vecItems = vecItems;
			m_aMessage = aMessage;
		}

		public int Count()
		{
			return m_vecItems.Count;
		}

		public string GetItem(int n)
		{
			return m_vecItems[n];
		}

		public int SelectedIndex{ get; set; }
	}

	public class ComboBoxMenuControl : MenuControl
	{
		private List<string> m_vecItems = new List<string>();

		public ComboBoxMenuControl(string strName, string aMessage, List<string> vecItems, System.EventHandler aClickEvent, String aTooltip)
		{
			m_strName = strName;
			m_anEvent = aClickEvent;
			m_aTooltip = aTooltip;
			// Same storage and index rules as DropDownMenuControl: the list is shared by reference
			// and SelectedIndex is not validated.
			m_vecItems = vecItems;
			m_aMessage = aMessage;
		}

		public int Count()
		{
			return m_vecItems.Count;
		}

		public string GetItem(int n)
		{
			return m_vecItems[n];
		}

		public int SelectedIndex{ get; set; }
	}


	public class SeparatorMenuControl : MenuControl
	{
		/// <summary>
		/// Stays false when the parameterless constructor is used.
		/// </summary>
		public bool IsFlexible;

		public SeparatorMenuControl()
		{
		}

		public SeparatorMenuControl(bool bFlexible)
		{
			IsFlexible = bFlexible;
		}
	}
}
