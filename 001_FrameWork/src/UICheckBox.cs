/*
 * Check box control bound to a command. Its name and tooltip are the command's text and tooltip
 * keys, localized through Messages.Mess, and Checked starts as false.
 */
namespace FrameWork
{
	public class UICheckBox : UICustomControl
	{
		public UICheckBox(CBCommand aCommand)
		{
			Command = aCommand;
			m_strName = Messages.Mess(aCommand.nTextId);
			m_strTooltip = Messages.Mess(aCommand.nTooltipId);
		}

		public CBCommand Command{ get; set; }

		public bool Checked{ get; set;}
	}
}
