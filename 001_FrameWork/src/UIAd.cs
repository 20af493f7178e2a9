/*
 * Abstract UIControl subtype. Its protected constructor means only subclasses can be created.
 */
namespace FrameWork
{
	public abstract class UIAd : UIControl
	{
		protected UIAd()
		{
		}
	}
}
