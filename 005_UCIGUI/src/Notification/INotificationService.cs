/*
 * Contract for showing a titled message notification to the user.
 */
namespace UCIGUI.Notification;

public interface INotificationService
{
    void ShowNotification(string title, string message);
}
