/*
 * Big-endian read and write helpers over a raw byte array. Each call reads or writes at the
 * caller's index and advances it past the bytes it touched, so consecutive calls walk the array.
 * Nothing checks the length, so running past the end throws IndexOutOfRangeException.
 */
using System;

namespace FrameWork
{
    public static class BufReadUtil
    {
        public static int ReadInt(byte[] _buf, ref int _inx)
        {
            int i = 0;

            // Most significant byte first: bytes 00 00 01 02 give 258.
            i |= _buf[_inx++] << 24;
            i |= _buf[_inx++] << 16;
            i |= _buf[_inx++] << 8;
            i |= _buf[_inx++];

            return i;
        }

        public static TEnum ReadByte<TEnum>(byte[] _buf, ref int _inx)
            where TEnum : IConvertible
        {
            // The byte is boxed as int and then unboxed to TEnum. This works only when TEnum is
            // int or an enum with an int underlying type; otherwise the cast throws
            // InvalidCastException.
            return (TEnum)(object)(int)_buf[_inx++];
        }

        public static void WriteByte<TEnum>(byte[] _buf, TEnum _enum, ref int _inx)
            where TEnum : IConvertible
        {
            // The same unboxing rule applies in reverse, and only the low 8 bits are kept.
            _buf[_inx++] = (byte)(int)(object)_enum;
        }

        public static TEnum ReadShort<TEnum>(byte[] _buf, ref int _inx)
            where TEnum : IConvertible
        {
            short v = ReadShort(_buf, ref _inx);
            // Enums are built with Enum.ToObject, so any underlying type works. A non-enum TEnum
            // must be exactly short for the unboxing cast to succeed.
            return typeof(TEnum).IsEnum ? (TEnum)Enum.ToObject(typeof(TEnum), v) : (TEnum)(object)v;
        }

        public static short ReadShort(byte[] _buf, ref int _inx)
        {
            short i = 0;

            // The cast to short keeps the sign of the high byte: bytes 80 01 give -32767.
            i |= (short)(_buf[_inx++] << 8);
            i |= _buf[_inx++];

            return i;
        }

        public static uint ReadUInt(byte[] _buf, ref int _inx)
        {
            uint i = 0;

            i |= (uint)_buf[_inx++] << 24;
            i |= (uint)_buf[_inx++] << 16;
            i |= (uint)_buf[_inx++] << 8;
            i |= _buf[_inx++];

            return i;
        }

        public static ushort ReadUShort(byte[] _buf, ref int _inx)
        {
            ushort i = 0;

            i |= (ushort)(_buf[_inx++] << 8);
            i |= _buf[_inx++];

            return i;
        }

        public static void WriteInt(byte[] _buf, int _val, ref int _inx)
        {
            _buf[_inx++] = (byte)((_val >> 24) & 0xff);
            _buf[_inx++] = (byte)((_val >> 16) & 0xff);
            _buf[_inx++] = (byte)((_val >> 8) & 0xff);
            _buf[_inx++] = (byte)((_val & 0xff));
        }

        public static void WriteUInt(byte[] _buf, uint _val, ref int _inx)
        {
            _buf[_inx++] = (byte)((_val >> 24) & 0xff);
            _buf[_inx++] = (byte)((_val >> 16) & 0xff);
            _buf[_inx++] = (byte)((_val >> 8) & 0xff);
            _buf[_inx++] = (byte)((_val & 0xff));
        }

        public static void WriteShort(byte[] _buf, short _val, ref int _inx)
        {
            _buf[_inx++] = (byte)((_val >> 8) & 0xff);
            _buf[_inx++] = (byte)((_val & 0xff));
        }

        public static void WriteUShort(byte[] _buf, ushort _val, ref int _inx)
        {
            _buf[_inx++] = (byte)((_val >> 8) & 0xff);
            _buf[_inx++] = (byte)((_val & 0xff));
        }

    }
}
