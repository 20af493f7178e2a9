/*
 * Reads an object from a DataBuffer, reporting success as bool, and writes it back.
 */
namespace FrameWork
{
    public interface ICloneReadWritable
    {
        bool CReadFromDataBuffer        (DataBuffer _bf);
        void CWriteToDataBuffer         (DataBuffer _bf);
    }
}
