using System;
using System.IO;
using System.IO.Compression;

namespace ComponentAce.Compression.Libs.zlib
{
    /// <summary>
    /// A zlib stream that is written to: made with a level it compresses what is written into the
    /// output stream, made without one it inflates it (on Flush, finish or Close, once all data is
    /// in). Backed by System.IO.Compression.ZLibStream. Closing it closes the output stream too.
    /// </summary>
    public class ZOutputStream : Stream
    {
        private readonly Stream m_out;
        private readonly ZLibStream m_deflater;
        private MemoryStream m_inflateBuf;

        public ZOutputStream(Stream output)
        {
            m_out = output;
            m_inflateBuf = new MemoryStream();
        }

        public ZOutputStream(Stream output, int level)
        {
            m_out = output;
            CompressionLevel eLevel = level == 0 ? CompressionLevel.NoCompression
                : level >= 9 ? CompressionLevel.SmallestSize
                : level >= 1 && level <= 3 ? CompressionLevel.Fastest
                : CompressionLevel.Optimal;
            m_deflater = new ZLibStream(output, eLevel, true);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (m_deflater != null)
                m_deflater.Write(buffer, offset, count);
            else if (m_inflateBuf != null)
                m_inflateBuf.Write(buffer, offset, count);
            else
                throw new ZStreamException("inflating stream already finished");
        }

        public override void Flush()
        {
            if (m_deflater != null)
                m_deflater.Flush();
            else
                finish();
        }

        /// <summary>
        /// Writes the rest: the end of the compressed data, or all the inflated data.
        /// </summary>
        public void finish()
        {
            if (m_deflater != null)
            {
                m_deflater.Dispose();
            }
            else if (m_inflateBuf != null)
            {
                m_inflateBuf.Position = 0;
                try
                {
                    using (ZLibStream inflater = new ZLibStream(m_inflateBuf, CompressionMode.Decompress))
                        inflater.CopyTo(m_out);
                }
                catch (InvalidDataException e)
                {
                    m_inflateBuf = null;
                    throw new ZStreamException(e.Message);
                }
                m_inflateBuf = null;
            }
            m_out.Flush();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                finish();
                m_out.Dispose();
            }
            base.Dispose(disposing);
        }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
