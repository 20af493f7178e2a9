/*
 * Reads 32-bit values in either byte order: the LE methods use BinaryReader's little-endian reads,
 * and the BE methods reverse those bytes with EndianConv.
 */
using System.IO;

namespace FrameWork
{
	public class BinaryReaderExt : BinaryReader
	{
        public BinaryReaderExt(Stream _stm)
            : base(_stm)
        {
        }

        public int ReadBEInt32()
        {
            return EndianConv.Conv(ReadLEInt32());
        }

        public int ReadLEInt32()
        {
            return ReadInt32();
        }

        public uint ReadBEUInt32()
        {
            return EndianConv.Conv(ReadLEUInt32());
        }

        public uint ReadLEUInt32()
        {
            return ReadUInt32();
        }
    }
}
