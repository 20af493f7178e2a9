using System;
using System.Diagnostics;
using UCIGUI.Notification;

namespace UCIGUI.Exceptions;

/// <summary>
/// Receives the exceptions ReactiveUI does not hand to anyone else (RxApp.DefaultExceptionHandler) and shows them
/// as an error notification instead of ending the program.
/// </summary>
public class GlobalExceptionHandler : IObserver<Exception>
{
    private readonly INotificationService notificationService;

    public GlobalExceptionHandler(INotificationService notificationService)
    {
        this.notificationService = notificationService;
    }

    public void OnNext(Exception value)
    {
        Trace.WriteLine(value);
        notificationService.ShowNotification("Error", value.Message);
    }

    public void OnError(Exception error) => OnNext(error);

    public void OnCompleted()
    {
    }
}
