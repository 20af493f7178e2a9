/*
 * Declares an empty message class with no fields or behaviour.
 */
namespace FrameWork
{
    public class MediaMessage
    {
    }
}
