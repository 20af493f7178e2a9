/*
 * Pairs a buffer position with a size for DataBuffer.GetSizedReadRest.
 */
namespace FrameWork
{
    public class SizedOp
    {
        public ulong pos;
        public ulong sz;
    }
}
