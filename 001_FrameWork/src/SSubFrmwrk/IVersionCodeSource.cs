/*
 * Interface for any object that can supply a VersionCode when asked.
 */
namespace FrameWork.SSubFrmwrk
{
    public interface IVersionCodeSource
    {
        VersionCode GetVersionCode();
    }
}
