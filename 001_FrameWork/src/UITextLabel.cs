/*
 * Text label control holding only its name, stored as given.
 */
namespace FrameWork
{
    public class UITextLabel : UICustomControl
    {
        public UITextLabel(string strName)
        {
            m_strName = strName;
        }
    }
}
