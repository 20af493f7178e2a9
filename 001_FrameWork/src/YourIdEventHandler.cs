/*
 * Declares a delegate for handlers that get a sender object and YourIdEventArgs.
 */
namespace FrameWork
{
    public delegate void YourIdEventHandler (object sender, YourIdEventArgs e);
}
