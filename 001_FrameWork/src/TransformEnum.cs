/*
 * Declares an enumeration with a single member, Linear, whose value is zero.
 */
namespace FrameWork
{
    public enum TransformEnum
    {
        Linear,
    }
}
