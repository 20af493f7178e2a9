/*
 * Every request exposes read-only Cmd, App and Debug strings to the sender.
 */
namespace ValviNix.Messages
{
    public interface IGenericRequest
    {
        string Debug { get; }
        string Cmd { get; }

        string App { get; }
    }
}
