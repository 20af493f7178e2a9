/*
 * Image label whose only data is the name passed in, stored as given.
 */
namespace FrameWork
{
	public class UIImageLabel : UICustomControl
	{
		public UIImageLabel(string strName)
		{
			m_strName = strName;
		}
	}
}
