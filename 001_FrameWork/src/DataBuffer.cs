/*
 * Serializes values into a growable byte list and reads them back through one shared cursor, so
 * reads and writes move the same position and a writer must Rewind before reading. Integers are
 * little-endian unless a BE method is used, and strings and byte arrays carry a length prefix.
 * Nested sized sections put a 4-byte byte count before their content: EndSizedWrite patches it in,
 * and BeginSizedRead/EndSizedRead use it to bound and skip content. The first four bytes hold a
 * logical-size header that GetRestSize, Skip and ReachedEnd measure against; only SetLogicalSize,
 * GetPBuffer and the constructors update it, ordinary writes do not. Reads past the stored bytes
 * yield zeros instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace FrameWork
{
    /// <summary>
    /// WriteByte keeps at least three zero bytes after the cursor, so the list's Count is usually
    /// larger than header plus data; use GetLogicalSize or GetLogicalArray, not Count, for the data
    /// length.
    /// </summary>
    public class DataBuffer
    {
        private const int DB_MAX_STACK_SIZE = 8;
        /// <summary>
        /// Physical index into m_pBuf shared by every read and write; the logical offset is this
        /// minus 4, and GetLogicalSize assumes it sits at the end of the written data.
        /// </summary>
        private int m_nPosition;


        /// <summary>
        /// BeginSizedRead fills this array too, so GetRestSize and EndSizedRead can count bytes
        /// consumed since each section's 4-byte size slot.
        /// </summary>
        private readonly int[] m_nSizeMarker = new int[DB_MAX_STACK_SIZE];  // for writing
        private readonly int[] m_nMarkedSize = new int[DB_MAX_STACK_SIZE];  // for reading
        private readonly bool[] m_bSizeValid = new bool[DB_MAX_STACK_SIZE];  // for reading
        /// <summary>
        /// Number of open sized sections and the next free slot in the three arrays; nesting deeper
        /// than DB_MAX_STACK_SIZE indexes past them.
        /// </summary>
        private int m_nSizeStack;
        private const int MAX_STACK_SIZE = 16;

        private readonly List<byte> m_pBuf = new List<byte>(512);

        // logical buffer start is at m_pBuf + 4


        ~DataBuffer()
        {
        }

        /// <summary>
        /// Starts with an empty list and the cursor at logical offset 0; the header bytes appear
        /// with the first write or SetLogicalSize.
        /// </summary>
        public DataBuffer()
        {
            for (int i = 0; i < DB_MAX_STACK_SIZE; i++)
            {
                m_nSizeMarker[i] = 0;
                m_nMarkedSize[i] = 0;
                m_bSizeValid[i] = false;
            }
            m_nPosition = GetFirstWritePos();
        }

        /// <summary>
        /// The bytes go into a new list, so the two buffers share no storage; m_nSizeStack is not
        /// copied, so the copy has no open section even if rBuf had one.
        /// </summary>
        public DataBuffer(DataBuffer rBuf)
        {
            for (int i = 0; i < DB_MAX_STACK_SIZE; i++)
            {
                m_nSizeMarker[i] = rBuf.m_nSizeMarker[i];
                m_nMarkedSize[i] = rBuf.m_nMarkedSize[i];
                m_bSizeValid[i] = rBuf.m_bSizeValid[i];
            }
            m_nPosition = rBuf.m_nPosition;
            m_pBuf = new List<byte>(rBuf.m_pBuf);
        }
 
        /// <summary>
        /// Both branches add the decoded bytes through WriteByte, so the cursor ends after the data
        /// and Rewind is needed before reading.
        /// </summary>
        public DataBuffer(string strText, bool bCompressed)
        {

            if (bCompressed)
            {
                m_nPosition = GetFirstWritePos();
                byte[] pTmp = new byte[strText.Length];
                int nSize = 0;
                // Bytes are stored only when StringToByteArray returns 0; otherwise the list stays
                // empty, with no header.
                if (BinToString.StringToByteArray(pTmp, ref nSize, strText) == 0)
                {
                    SetLogicalSize(nSize);
                    for (int i = 0; i < nSize; i++)
                        this.WriteByte(pTmp[i]);
                }
            }
            else
            {
                int nSize = 0;
                // Plain form is ten decimal digits of size followed by two hex digits per byte:
                // "0000000002" + "0aff" stores size 2 and bytes 0x0A, 0xFF. A string of ten
                // characters or fewer gives size 0.
                if (strText.Length > 10)
                    nSize = Convert.ToInt32(strText.Substring(0, 10));
                SetLogicalSize(nSize);
                if (nSize < 0)
                    nSize = 0;
                m_nPosition = GetFirstWritePos();
                // A byte whose hex pair would start beyond the string is skipped, so the data can
                // be shorter than the size in the header.
                for (int i = 0; i < nSize; i++)
                    if (strText.Length > 10 + i * 2)
                    {
                        byte byzero = (byte)Convert.ToInt32(strText.Substring(10 + i * 2, 2), 16);
                        this.WriteByte(byzero);
                    }
            }
        }

        /// <summary>
        /// pData must hold at least nSize bytes; like the string constructors, this leaves the
        /// cursor at the end of the copied data.
        /// </summary>
        public DataBuffer(byte[] pData, int nSize)
        {
            SetLogicalSize(nSize);
            if (nSize < 0)
                nSize = 0;
            m_nPosition = GetFirstWritePos();
            for (int i = 0; i < nSize; i++)
                WriteByte(pData[i]);
        }

        /// <summary>
        /// GetPBuffer refreshes the header from the cursor and returns the whole physical list
        /// (header and padding included), with the logical size passed alongside.
        /// </summary>
        public string ExportAsCompressedString()
        {
            int nSize = this.GetLogicalSize();
            string strCompressed = "";
            BinToString.ByteArrayToString(GetPBuffer(), nSize, ref strCompressed);
            return strCompressed;
        }
        // fetchers etc.

        public int ReadInt32()
        {
            return ReadInt();
        }
        public void WriteInt32(int n)
        {
            WriteInt(n);
        }
        /// <summary>
        /// Only the first byte's presence is checked; the rest come from ReadByte, which yields 0
        /// past the list. Bytes 0x01,0x00,0x00,0x80 give 1 + (0x80 &lt;&lt; 24) = -2147483647, and
        /// a 0 result at the end looks like a stored 0.
        /// </summary>
        public int ReadInt()
        {
            int retCode = 0;

            if (m_nPosition < m_pBuf.Count)
            {

                byte v1 = ReadByte();
                int v2 = ReadByte() << 8;
                int v3 = ReadByte() << 16;
                int v4 = ReadByte() << 24;

                retCode = v1 + v2 + v3 + v4;
            }
            return retCode;
        }

        /// <summary>
        /// Returns one byte as 0..255, or 0 at the end.
        /// </summary>
        public int ReadInt8()
        {
            int retCode = 0;

            if (m_nPosition < m_pBuf.Count)
            {

                retCode = ReadByte();
            }
            return retCode;
        }


        /// <summary>
        /// Consumes only four bytes and decodes them with BitConverter in the machine's byte order,
        /// widening the 32-bit unsigned value to ulong.
        /// </summary>
        public ulong ReadULong()
        {
            int i;
            byte[] v_buf = new byte[4];
            for (i = 0; i < 4; i++) v_buf[i] = this.ReadByte();

            return BitConverter.ToUInt32(v_buf, 0);
        }
        /// <summary>
        /// Lowest byte first regardless of machine byte order, matching ReadInt.
        /// </summary>
        public void WriteInt(int _val)
        {
            for (int i = 0; i < 4; i++)
                WriteByte((byte)((_val >> (i * 8)) & 0xff));
        }

        /// <summary>
        /// Keeps only the low 8 bits: 300 is written as 44.
        /// </summary>
        public void WriteInt8(int _val)
        {
            for (int i = 0; i < 1; i++)
                WriteByte((byte)((_val >> (i * 8)) & 0xff));
        }

        /// <summary>
        /// Unsigned form of ReadInt, so a top byte of 0x80 or more gives values above int.MaxValue.
        /// </summary>
        public uint ReadUnsigned()
        {
            if (m_nPosition >= m_pBuf.Count)
                return 0;
            byte v1 = ReadByte();
            UInt32 v2 = ((UInt32)ReadByte()) << 8;
            UInt32 v3 = ((UInt32)ReadByte()) << 16;
            UInt32 v4 = ((UInt32)ReadByte()) << 24;
            return v1 + v2 + v3 + v4;
        }

        /// <summary>
        /// The list is padded until it reaches the cursor plus four, so a cursor moved past the end
        /// by SetPosition still writes without error, leaving zeros in the gap.
        /// </summary>
        public void WriteByte(byte _val)
        {
            while (m_nPosition + 4 > m_pBuf.Count)
                m_pBuf.Add(0);
            m_pBuf[m_nPosition] = _val;
            m_nPosition++;
        }

        public void WriteInt16(int n16)
        {
            for (int i = 0; i < 2; i++)
                WriteByte((byte)((n16 >> (i * 8)) & 0xff));
        }

        /// <summary>
        /// The cast to Int16 wraps the shifted high byte, making the sum signed: bytes 0xFE,0xFF
        /// give 254 + (-256) = -2.
        /// </summary>
        public int ReadInt16()
        {
            byte v1 = ReadByte();
            Int16 v2 = ((Int16)(ReadByte() << 8));
            return (Int16)(v1 + v2);
        }
        /// <summary>
        /// C# evaluates operands left to right, so the first byte read becomes the high byte.
        /// </summary>
        public int ReadBEInt16()
        {
            return (ReadByte() << 8) |
                    ReadByte();
        }
        public void WriteBEInt16(int _val)
        {
            WriteByte((byte)((_val >> 8) & 0xff));
            WriteByte((byte)((_val) & 0xff));
        }


        /// <summary>
        /// Yields 0..0xFFFFFF; WriteBEInt24 drops bits above 24.
        /// </summary>
        public int ReadBEInt24()
        {
            return (ReadByte() << 16) |
                    (ReadByte() << 8) |
                        ReadByte();
        }

        public void WriteBEInt24(int _val)
        {
            WriteByte((byte)((_val >> 16) & 0xff));
            WriteByte((byte)((_val >> 8) & 0xff));
            WriteByte((byte)((_val) & 0xff));
        }

        /// <summary>
        /// A first byte of 0x80 or more gives a negative int.
        /// </summary>
        public int ReadBEInt32()
        {
            return (ReadByte() << 24) |
                        (ReadByte() << 16) |
                        (ReadByte() << 8) |
                        ReadByte();
        }
        public void WriteBEInt32(int _val)
        {
            WriteByte((byte)((_val >> 24) & 0xff));
            WriteByte((byte)((_val >> 16) & 0xff));
            WriteByte((byte)((_val >> 8) & 0xff));
            WriteByte((byte)((_val) & 0xff));
        }
        public short ReadShort()
        {
            byte v1 = ReadByte();
            Int16 v2 = (Int16)(ReadByte() << 8);
            return (Int16)(v1 + v2);
        }
        public void WriteShort(short _val)
        {
            for (int i = 0; i < 2; i++)
                WriteByte((byte)((_val >> (i * 8)) & 0xff));
        }
        /// <summary>
        /// Bytes 0xFE,0xFF give 0xFFFE = 65534.
        /// </summary>
        public ushort ReadUShort()
        {
            byte v1 = ReadByte();
            UInt16 v2 = (UInt16)(ReadByte() << 8);

            return (UInt16)(v1 + v2);
        }
        public void WriteUShort(ushort _val)
        {
            for (int i = 0; i < 2; i++)
                WriteByte((byte)((_val >> (i * 8)) & 0xff));
        }
        /// <summary>
        /// Returns 0 without moving the cursor at or past the end of the list; this is how all
        /// multi-byte readers turn truncated input into zeros.
        /// </summary>
        public byte ReadByte()
        {
            byte _by = 0;
            if (m_nPosition < m_pBuf.Count)
            {
                _by = m_pBuf[m_nPosition];
                m_nPosition++;
            }
            return _by;
        }

        public byte ReadUByte()
        {
            return 0;
        }

        public void WriteUByte(byte _val)
        {
        }

        /// <summary>
        /// The 4-byte length is trimmed to the bytes left, and each byte becomes the char with the
        /// same code, with no Encoding; it returns true whatever it reads.
        /// </summary>
        public bool ReadString(ref string _rStr, ulong _maxSize)
        {
            int nLen = LimitToAvailable(ReadInt());
            StringBuilder sb = new StringBuilder(nLen);
            for (int i = 0; i < nLen; i++)
            {
                sb.Append((char)this.ReadByte());
            }

            _rStr = sb.ToString();

            return true;
        }

        /// <summary>
        /// Counterpart of WriteString(string): 4-byte length, then bytes in Dummy1252.Instance.
        /// </summary>
        public string ReadString()
        {
            return ReadString(Dummy1252.Instance);
        }

        public string ReadShortString()
        {
            return ReadShortString(Dummy1252.Instance);
        }

        public string ReadString(Encoding _enc)
        {
            int nLen = ReadInt();
            return ReadString(nLen, _enc);
        }

        /// <summary>
        /// One-byte length, so at most 255 bytes; pairs with WriteShortString.
        /// </summary>
        public string ReadShortString(Encoding _enc)
        {
            int nLen = ReadByte();
            return ReadString(nLen, _enc);
        }

        public string ReadStringSafe(Encoding _enc)
        {
            int nLen = ReadInt();
            return ReadStringSafe(nLen, _enc);
        }

        /// <summary>
        /// The logical position is saved first because ReadString has already advanced the cursor
        /// when GetString throws, letting the fallback reread the same bytes; an exception from the
        /// fallback still propagates.
        /// </summary>
        public string ReadStringSafe(int _szBytes, Encoding _enc)
        {
            int inx = GetLogicalPos();
            string str;
            try
            {
                str = this.ReadString(_szBytes, _enc);
            }
            catch
            {
                this.SetLogicalPos(inx);
                str = this.ReadString(_szBytes, Dummy1252.Instance);
            }
            return str;
        }

        /// <summary>
        /// Clamping to the bytes left in the list includes zero padding past the data, so an
        /// oversized length returns the rest plus zeros instead of throwing; a negative length
        /// reads nothing.
        /// </summary>
        public string ReadString(int _szBytes, Encoding _enc)
        {
            _szBytes = LimitToAvailable(_szBytes);
            byte[] data = new byte[_szBytes];
            this.ReadData(data, (ulong)_szBytes);
            return _enc.GetString(data, 0, data.Length);
        }

        /// <summary>
        /// Limits to [0, Count - cursor]: a length of 100 with 6 bytes left gives 6. It measures
        /// the physical list, not the header or an open section.
        /// </summary>
        private int LimitToAvailable(int nLen)
        {
            if (nLen < 0)
                return 0;
            int nAvailable = Math.Max(m_pBuf.Count - m_nPosition, 0);
            return Math.Min(nLen, nAvailable);
        }

        /// <summary>
        /// The prefix counts encoded bytes, not characters, so the reader must use the same
        /// encoding.
        /// </summary>
        public void WriteString(string _rStr, Encoding _enc)
        {
            byte[] data = _enc.GetBytes(_rStr);
            // An empty string still writes its zero length, so the fields after it stay in place.
            WriteInt(data.Length);
            WriteData(data, data.Length);
        }

        /// <summary>
        /// Via WriteByteArray, giving the same layout as WriteString: a 4-byte count, then the
        /// bytes.
        /// </summary>
        public void WriteSizedString(string str, Encoding enc)
        {
            byte[] suffixBytes = enc.GetBytes(str);
            this.WriteByteArray(suffixBytes);
        }

        /// <summary>
        /// The byte cast keeps only the low 8 bits of the count, so text over 255 encoded bytes
        /// still writes all its bytes while ReadShortString would read fewer.
        /// </summary>
        public void WriteShortString(string _rStr, Encoding _enc)
        {
            byte[] data = _enc.GetBytes(_rStr);
            // An empty string still writes its zero length, so the fields after it stay in place.
            WriteByte((byte)data.Length);
            WriteData(data, data.Length);
        }
        /// <summary>
        /// Only writes the String to the Buffer, but not its Length.
        /// </summary>
        /// <param name="_rStr"></param>
        /// <param name="_enc"></param>
        public void WriteStringData(string _rStr, Encoding _enc)
        {
            // Nothing records the byte count, so the reader must learn it elsewhere.
            byte[] data = _enc.GetBytes(_rStr);
            WriteData(data, data.Length);
        }

        public void WriteBool(bool s)
        {
            // 1 = true , 0 = false

            if (s)
                WriteByte(1);
            else
                WriteByte(0);
        }

        /// <summary>
        /// x then y as 4-byte little-endian ints, mirroring WriteSize.
        /// </summary>
        public void ReadSize(ref CBSize aSize)
        {
            aSize.x = ReadInt();
            aSize.y = ReadInt();
        }
        public void ReadPoint(ref CBPoint aPoint)
        {
            aPoint.x = ReadInt();
            aPoint.y = ReadInt();
        }

        public void WriteString(string _rStr)
        {
            WriteString(_rStr, Dummy1252.Instance);
        }

        public void WriteSizedString(string str)
        {
            WriteSizedString(str, Dummy1252.Instance);
        }

        public void WriteShortString(string _rStr)
        {
            WriteShortString(_rStr, Dummy1252.Instance);
        }


        public CBDate ReadCBDate()
        {
            int nDays = ReadInt();
            return new CBDate(nDays);
        }

        public CBTime ReadCBTime()
        {
            int nTime = ReadInt();
            return new CBTime(nTime);
        }
        /// <summary>
        /// Any non-zero byte reads as true.
        /// </summary>
        public bool ReadBool()
        {
            if (ReadByte() != 0)
                return true;
            return false;
        }

        /// <summary>
        /// pData must hold sSize entries; bytes past the list come back as 0.
        /// </summary>
        public bool ReadData(Byte[] pData, ulong sSize)
        {
            for (int i = 0; i < (int)sSize; i++)
                pData[i] = ReadByte();
            return true;
        }

        public bool ReadData(char[] pData, ulong sSize)
        {
            for (int i = 0; i < (int)sSize; i++)
                pData[i] = (char)ReadByte();
            return true;
        }

        /// <summary>
        /// GetPosition/SetPosition and GetPos/SetPos use the physical index (header included);
        /// GetLogicalPos/SetLogicalPos count from the first data byte.
        /// </summary>
        public ulong GetPosition()
        {
            return (ulong)m_nPosition;
        }

        /// <summary>
        /// No range check: later reads past the list return 0 and writes pad it.
        /// </summary>
        public void SetPosition(ulong pos)
        {
            m_nPosition = (int)pos;
        }

        /// <summary>
        /// The distance moved since _pSize.pos, less 8, is subtracted from _pSize.sz: pos 30,
        /// _pSize.pos 10 and _pSize.sz 20 give delta 12 and rest 8.
        /// </summary>
        public long GetSizedReadRest(SizedOp _pSize)
        {
            ulong pos = GetPosition();
            long delta = (long)(pos - _pSize.pos);

            // pos steht nach dem Lesen des SizeByte
            delta -= 8;

            long rest = (long)_pSize.sz - delta;

            return rest;

        }

        /// <summary>
        /// Writes a zero placeholder and records its position; each call needs one EndSizedWrite,
        /// in reverse order, to replace it with the section's length.
        /// </summary>
        public void BeginSizedWrite()
        {
            m_bSizeValid[m_nSizeStack] = true;
            m_nSizeMarker[m_nSizeStack] = m_nPosition;
            m_nMarkedSize[m_nSizeStack] = 0;
            m_nSizeStack++;
            WriteInt(0);
        }

        /// <summary>
        /// A section begun at physical 4 has its placeholder at 4..7; after 10 content bytes the
        /// cursor is 18, so 18 - 4 - 4 = 10 is written at 4 and the cursor returns to 18.
        /// </summary>
        public void EndSizedWrite()
        {
            m_nSizeStack--;
            int t = m_nPosition;
            m_nPosition = m_nSizeMarker[m_nSizeStack];
            WriteInt(t - m_nSizeMarker[m_nSizeStack] - 4);
            m_nPosition = t;
            m_nSizeMarker[m_nSizeStack] = 0;
        }

        // .. Actually this does not need to be "sized"
        // .. still on the other hand this is the only method
        // .. that will give us access to the rest size.
        public void BeginSizedRead()
        {
            // A section is treated as valid only if the header leaves at least four bytes. With a
            // header of 0, as on a buffer written and rewound without SetLogicalSize or
            // GetPBuffer, GetRestSize reports 0 inside the section and EndSizedRead skips nothing.
            m_bSizeValid[m_nSizeStack] = (GetRestSize() >= 4);
            m_nSizeMarker[m_nSizeStack] = m_nPosition;
            while (m_nPosition + 4 > m_pBuf.Count)
                m_pBuf.Add(0);
            m_nMarkedSize[m_nSizeStack] = ReadInt();
            m_nSizeStack++;
        }

        /// <summary>
        /// Read and Write use these objects in using blocks, so their disposal runs even when the
        /// object's own method throws.
        /// </summary>
        public IDisposable BeginRead()
        {
            return new ReadSection(this);
        }

        public IDisposable BeginWrite()
        {
            return new WriteSection(this);
        }

        /// <summary>
        /// Header size minus logical position, then limited by the innermost section: header 100,
        /// position 20 and a 10-byte section with 6 read give min(80, 4) = 4. An invalid section or
        /// a list under four bytes gives 0.
        /// </summary>
        public int GetRestSize()
        {
            // logical buffer start is at m_pBuf + 4
            int rest = 0;
            if (m_pBuf.Count >= 4)
            {
                byte v1 = m_pBuf[0];
                int v2 = m_pBuf[1] << 8;
                int v3 = m_pBuf[2] << 16;
                int v4 = m_pBuf[3] << 24;

                rest = v1 + v2 + v3 + v4 - GetLogicalPos();
                if (m_nSizeStack > 0)
                {
                    if (m_bSizeValid[m_nSizeStack - 1] == true)
                    {
                        int delivered = m_nPosition - m_nSizeMarker[m_nSizeStack - 1] - 4;
                        int remaining = m_nMarkedSize[m_nSizeStack - 1] - delivered;
                        if (rest > remaining)
                            rest = remaining;
                    }
                    else
                    {
                        rest = 0;
                    }
                }
            }
            return rest;
        }

        public int EndSizedRead()
        {
            // if we've been thinking the sizes were valid and read in more (which means we've been reading too much),
            // no skipping is done
            // if we haden't been thinking the sizes were valid and had possibly read in more, skipping is done
            m_nSizeStack--;
            // Skip runs after the pop, so it is bounded by the enclosing section. The result is
            // the declared size minus bytes consumed (declared 10, read 6: skip 4, return 4); for
            // an invalid section it is the whole declared size.
            int delivered = 0;
            if (m_bSizeValid[m_nSizeStack])
            {
                delivered = m_nPosition - m_nSizeMarker[m_nSizeStack] - 4;
                Skip(m_nMarkedSize[m_nSizeStack] - delivered);
            }
            m_nSizeMarker[m_nSizeStack] = 0;
            return m_nMarkedSize[m_nSizeStack] - delivered;
        }

        /// <summary>
        /// Moves are limited forward by GetRestSize and backward to the logical start: with 3 left,
        /// Skip(10) advances 3; at logical position 20, Skip(-100) goes back 20.
        /// </summary>
        public void Skip(int n)
        {
            if (n != 0)
            {

                if (n > GetRestSize())
                    n = GetRestSize();

                if ((-n) > GetLogicalPos())
                    n = -GetLogicalPos();

                m_nPosition += n;
            }
        }

        // Daten von anderen Buffern anfügen
        public void WriteData(DataBuffer pData)
        {
            // Copies pData's bytes from physical index 4 up to its cursor, with no length prefix;
            // GetPBuffer also refreshes pData's header.
            byte[] pPBuf;
            int pLogBuf;
            int size;
            pPBuf = pData.GetPBuffer();
            pLogBuf = pData.GetPLogicalBufStart();
            size = pData.GetLogicalSize();
            WriteData(pPBuf, pLogBuf, size);
        }
        public void ReadData(DataBuffer pData, ulong sSize)
        {
        }


        /// <summary>
        /// The BitConverter-based methods (Int64, float, double) use the machine's byte order,
        /// unlike the explicit little-endian WriteInt.
        /// </summary>
        public long ReadInt64()
        {
            byte[] v_buf = new byte[8];
            for (int i = 0; i < 8; i++) v_buf[i] = this.ReadByte();

            return BitConverter.ToInt64(v_buf, 0);
        }

        public void WriteInt64(long ul)
        {
            foreach (byte b in BitConverter.GetBytes(ul))
                WriteByte(b);
        }
        /// <summary>
        /// The WriteData overloads write raw bytes with no length prefix.
        /// </summary>
        public void WriteData(byte[] pdata)
        {
            for (int i = 0; i < pdata.Length; i++)
                WriteByte(pdata[i]);
        }

        public void WriteData(byte[] pdata, int size)
        {
            for (int i = 0; i < size; i++)
                WriteByte(pdata[i]);
        }
        public void WriteData(byte[] pdata, int _off, int size)
        {
            for (int i = _off; i < _off + size; i++)
                WriteByte(pdata[i]);
        }
        public void WriteData(char[] pdata, int size)
        {
            WriteData(pdata, size, Dummy1252.Instance);
        }
        /// <summary>
        /// size counts chars; the written length is the encoded byte count.
        /// </summary>
        public void WriteData(char[] pdata, int size, Encoding _enc)
        {
            byte[] data = _enc.GetBytes(pdata, 0, size);
            WriteData(data, data.Length);
        }

        public void WriteSize(CBSize aSize)
        {
            WriteInt(aSize.x);
            WriteInt(aSize.y);
        }

        public void WriteFloat(float r)
        {
            foreach (byte b in BitConverter.GetBytes(r))
                WriteByte(b);
        }

        public float ReadFloat()
        {
            Byte[] v_buf = new byte[4];
            for (int i = 0; i < 4; i++) v_buf[i] = this.ReadByte();

            return BitConverter.ToSingle(v_buf, 0);
        }

        public void WriteDouble(double r)
        {
            foreach (byte b in BitConverter.GetBytes(r))
                WriteByte(b);
        }

        public double ReadDouble()
        {
            Byte[] v_buf = new byte[8];
            for (int i = 0; i < 8; i++) v_buf[i] = this.ReadByte();

            return BitConverter.ToDouble(v_buf, 0);
        }

        public void WriteCBDate(CBDate aDate)
        {
            WriteInt(aDate.GetDate());
        }

        public void WriteCBTime(CBTime aTime)
        {
            WriteInt(aTime.GetTime());
        }

        public void WriteUnsigned(UInt32 val)
        {
            WriteByte((byte)(val & 0xff));
            WriteByte((byte)((val >> 8) & 0xff));
            WriteByte((byte)((val >> 16) & 0xff));
            WriteByte((byte)((val >> 24) & 0xff));
        }

        public void WriteBYTE(byte val)
        {
            WriteByte(val);
        }

        /// <summary>
        /// Writes rBuf's logical bytes after a 4-byte length, the format ReadBuffer expects; rBuf's
        /// cursor fixes the length.
        /// </summary>
        public void WriteBuffer(DataBuffer rBuf)
        {
            int nSize = rBuf.GetLogicalSize();
            WriteInt(nSize);
            int nStart = rBuf.GetPLogicalBufStart();
            for (int i = 0; i < nSize; i++)
            {
                WriteByte(rBuf.GetByte(nStart + i));
            }
        }

        /// <summary>
        /// GetLogicalSize is derived from the cursor, so nSizeOld is nPos - 4 here; that value goes
        /// into the header after act runs, and the cursor is then restored.
        /// </summary>
        public void WriteAtPrevPos(ulong nPos, Action act)
        {
            ulong nPosOld = GetPosition();
            SetPosition(nPos);
            int nSizeOld = GetLogicalSize();
            act(); // --> EndSizedWrite
            SetLogicalSize(nSizeOld);
            SetPosition(nPosOld);
        }

        /// <summary>
        /// Pads the list to at least n + 4 bytes and writes n lowest byte first into the header
        /// without moving the cursor.
        /// </summary>
        public void SetLogicalSize(int n)
        {
            while (n + 4 > m_pBuf.Count)
                m_pBuf.Add(0);

            m_pBuf[0] = (byte)(n & 0xff);
            m_pBuf[1] = (byte)((n >> 8) & 0xff);
            m_pBuf[2] = (byte)((n >> 16) & 0xff);
            m_pBuf[3] = (byte)((n >> 24) & 0xff);
        }

        public void Rewind()
        {
            m_nPosition = GetFirstWritePos();
        }

        /// <summary>
        /// Derived from the cursor, not the header: it equals the data length only while the cursor
        /// sits at the end of the written data.
        /// </summary>
        public int GetLogicalSize()
        {
            return m_nPosition - 4;
        }

        /// <summary>
        /// Stores the cursor-derived size in the header before copying, so the array carries a
        /// current header, then the data and any zero padding.
        /// </summary>
        public byte[] GetPBuffer()
        {
            for (int i = 0; i < 4; i++)
                m_pBuf[i] = (byte)(((m_nPosition - 4) >> (i * 8)) & 0xff);
            return m_pBuf.ToArray();
        }

        public int GetPLogicalBufStart()
        {
            return GetFirstWritePos();
        }

        public byte[] GetLogicalArray()
        {
            int nLogical = GetFirstWritePos();
            byte[] arr = new byte[GetLogicalSize()];
            for (int i = 0; i < arr.Length; i++)
            {
                arr[i] = m_pBuf[i + nLogical];
            }
            return arr;
        }

        public byte GetByte(int n)
        {
            return this.m_pBuf[n];
        }

        /// <summary>
        /// nStart is physical, so 0 would overwrite the header; neither the cursor nor the header
        /// changes.
        /// </summary>
        public void SetData(byte[] arr, int nStart, int nLength)
        {
            while (nLength + 4 + nStart > m_pBuf.Count)
                m_pBuf.Add(0);
            for (int i = 0; i < nLength; i++)
                m_pBuf[i + nStart] = arr[i];

        }

        /// <summary>
        /// rBuf's cursor must be at its end beforehand; reading its bytes back brings it there
        /// again. No length prefix is written, unlike WriteBuffer.
        /// </summary>
        public void AppendBuffer(DataBuffer rBuf)
        {
            int nSize = rBuf.GetLogicalSize();
            rBuf.Rewind();
            for (int i = 0; i < nSize; i++)
            {
                this.WriteByte(rBuf.ReadByte());
            }
        }
        private int GetFirstWritePos()
        {
            return 4;
        }
        /// <summary>
        /// Bytes go to _bufDst at its current cursor, so _bufDst needs Rewind before it is read;
        /// bytes past this buffer's end arrive as 0.
        /// </summary>
        public void ReadBuffer(DataBuffer _bufDst)
        {
            int nSize = this.ReadInt();
            _bufDst.SetLogicalSize(nSize);
            for (int i = 0; i < nSize; i++)
            {
                _bufDst.WriteByte(this.ReadByte());
            }
        }

        public int GetLogicalPos()
        {
            return m_nPosition - GetFirstWritePos();
        }

        public void SetLogicalPos(int _pos)
        {
            m_nPosition = GetFirstWritePos() + _pos;
        }

        public int GetPhysicalSize()
        {
            return 0;
        }

        public int GetPos()
        {
            return m_nPosition;
        }

        public void SetPos(int n)
        {
            m_nPosition = n;
        }

        /// <summary>
        /// Depends on the header and open section, not the list, so a buffer whose header was never
        /// set reports its end at once while ReadByte still returns data.
        /// </summary>
        public bool ReachedEnd()
        {
            return GetRestSize() <= 0;
        }

        public byte ReadBYTE()
        {
            return ReadByte();
        }

        /// <summary>
        /// Hex text of the logical bytes only, without the header.
        /// </summary>
        public override string ToString()
        {
            return BinToString.ToHexString(this.GetLogicalArray());
        }
        /// <summary>
        /// A null array writes length 0, which ReadByteArray returns as null.
        /// </summary>
        public void WriteByteArray(byte[] _data)
        {
            if (_data == null)
            {
                this.WriteInt(0);
                return;
            }

            this.WriteInt(_data.Length);
            this.WriteData(_data);
        }
        /// <summary>
        /// A length of zero or less returns null, so an empty array and null both read back as
        /// null.
        /// </summary>
        public byte[] ReadByteArray()
        {
            int nLen = this.ReadInt();
            if (nLen > 0)
            {
                nLen = LimitToAvailable(nLen);
                byte[] data = new byte[nLen];
                this.ReadData(data, (ulong)nLen);
                return data;
            }
            else return null;
        }

        /// <summary>
        /// A leading bool tells Read whether an object follows.
        /// </summary>
        public void Write(IDataBufferSerializable _ser)
        {
            if (_ser != null)
            {
                this.WriteBool(true);
                using (BeginWrite())
                    _ser.WriteToDataBuffer(this);
            }
            else this.WriteBool(false);

        }
        /// <summary>
        /// The caller supplies the instance to fill: on a false flag it is untouched and null is
        /// returned; otherwise the same instance comes back.
        /// </summary>
        public IDataBufferSerializable Read(IDataBufferSerializable _obj)
        {
            if (ReadBool())
            {
                using (BeginRead())
                    _obj.ReadFromDataBuffer(this);
                return _obj;
            }
            else return null;

        }
        /// <summary>
        /// -1 is stored as 0xFF, and ReadSBYTE turns it back into -1.
        /// </summary>
        public void WriteSBYTE(sbyte bt)
        {
            WriteBYTE((byte)bt);
        }
        public sbyte ReadSBYTE()
        {
            return (sbyte)ReadBYTE();
        }
    }
}
