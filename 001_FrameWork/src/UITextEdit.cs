/*
 * Text edit control holding a name and a bIsSecure flag that starts as false.
 */
namespace FrameWork
{
	public class UITextEdit : UICustomControl
	{
		public UITextEdit(string strName)
		{
			m_strName = strName;
		}

		public bool bIsSecure{ get; set; }
	}
}
