/*
 * Button control tied to a command. Its name and tooltip are the command's text and tooltip keys,
 * localized through Messages.Mess.
 */
namespace FrameWork
{
	public class UITextButton : UICustomControl
	{
		public UITextButton(CBCommand aCommand)
		{
			Command = aCommand;
			m_strName = Messages.Mess(aCommand.nTextId);
			m_strTooltip = Messages.Mess(aCommand.nTooltipId);
		}

		public CBCommand Command{ get; set; }
	}
}
