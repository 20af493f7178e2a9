using FrameWork;

namespace ChessFrameWork
{
    public static class DeepCloneExt
    {
        /// <summary>
        /// A copy made by writing the object to a DataBuffer and reading it into a new one.
        /// </summary>
        public static T DeepClone<T>(this T _obj) where T : ICloneReadWritable, new()
        {
            var buf = new DataBuffer();
            _obj.CWriteToDataBuffer(buf);
            buf.Rewind();
            var copy = new T();
            copy.CReadFromDataBuffer(buf);
            return copy;
        }
    }
}
