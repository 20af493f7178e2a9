/*
 * Declares an empty class with no fields or methods.
 */
namespace FrameWork
{
    public class HLSData
    {
    }
}
