/*
 * Produce a CSocketsMessage, either with no argument or for a given SocketsMessageType.
 */
namespace FrameWork
{
    public interface ISocketMessageable
    {
        CSocketsMessage GetSocketsMessage();
    }

    public interface ISocketMessageable2
    {
        CSocketsMessage GetSocketsMessage(SocketsMessageType _msgType);
    }
}
