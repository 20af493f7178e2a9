/*
 * Holds one audio frame: the MediaFrame base fields followed by five ints in a fixed order. It can
 * also swap its payload for the zlib-inflated bytes. Inflate() wraps the payload in one
 * MemoryStream and an m_nOrgSize-byte array in another. It pumps the input through a ComponentAce
 * ZOutputStream via CopyStream and CopyToEx, then refills m_pData with the bytes produced.
 */
using System;
using System.IO;

namespace FrameWork
{
    public class AudioFrame : MediaFrame
    {
        public int m_nDuration;
        public int m_nChannels;
        public int m_nSamplesPerSec;
        public int m_nBitsPerSamples;
        public int m_nOrgSize;

        public override void ReadFromDataBuffer(DataBuffer rBuf)
        {
            base.ReadFromDataBuffer(rBuf);

            m_nDuration = rBuf.ReadInt();
            m_nChannels = rBuf.ReadInt();
            m_nSamplesPerSec = rBuf.ReadInt();
            m_nBitsPerSamples = rBuf.ReadInt();
            m_nOrgSize = rBuf.ReadInt();
        }

        public void CopyToEx(System.IO.Stream fromStream, System.IO.Stream toStream)
        {
            if (fromStream == null)
            {
                throw new ArgumentNullException("fromStream");
            }

            if (toStream == null)
            {
                throw new ArgumentNullException("toStream");
            }

            // Copies in fixed-size blocks until Read returns 0. Each Write uses the count actually
            // read, so a short final block is not padded.
            var bytes = new byte[0xFCE0];
            int cnt;

            while ((cnt = fromStream.Read(bytes, 0, bytes.Length)) > 0)
            {
                toStream.Write(bytes, 0, cnt);
            }
        }

        public void CopyStream(System.IO.Stream input, System.IO.Stream output)
        {
            CopyToEx(input, output);
        }

        uint Inflate(byte[] inBuf, uint inLen, ref byte[] outBuf, uint outLen)
        {
            Int32 retlen =0;
            // A MemoryStream over an existing array cannot grow, so output beyond outBuf's length
            // (m_nOrgSize bytes) makes the write fail.
            MemoryStream mOut = new MemoryStream(outBuf);
            ComponentAce.Compression.Libs.zlib.ZOutputStream outZStream = new ComponentAce.Compression.Libs.zlib.ZOutputStream(mOut);
            MemoryStream mIn = new MemoryStream(inBuf);
            try
            {
                CopyStream(mIn, outZStream);
            }
            finally
            {
                // The result comes from mOut's length, i.e. the bytes written so far; the outLen
                // argument passed in only serves as a local here.
                outLen = (uint)mOut.Length;
                retlen = (int)outLen;
                outZStream.Close();
                mOut.Close();
                mIn.Close();
            }
            return (uint)retlen ;
        }

        public void Inflate()
        {
            long dStart = Environment.TickCount;
            byte[] outBuf = new byte[m_nOrgSize];
            // m_pData is cleared and refilled with just the first outLen bytes of outBuf, so the
            // frame ends up holding the decompressed data.
            uint outLen = Inflate(m_pData.ToArray(), (uint)m_pData.Count, ref outBuf, (uint)m_nOrgSize);
            m_pData.Clear();
            for (int i = 0; i < outLen; i++)
            {
                m_pData.Add(outBuf[i]);
            }
            long dEnd = Environment.TickCount;

        }
    }
}
