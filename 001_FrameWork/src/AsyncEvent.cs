/*
 * Declares two classes, AppEvent and AppEventBusDevice, that have no members.
 */
namespace FrameWork
{
	public class AppEvent {
	}

	public class AppEventBusDevice {
	}
}
