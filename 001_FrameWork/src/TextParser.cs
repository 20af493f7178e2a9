/*
 * Reads a file of comma-separated lines as raw bytes, splits each line into fields, passes them to
 * the overridable ParseLine, and then sets m_bReady. The static helpers compress or decompress a
 * whole byte array with zlib. Both copy the input through a ZOutputStream into memory and return
 * the resulting bytes.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using ComponentAce.Compression.Libs.zlib;

namespace FrameWork
{
    public class TextParser
    {
        public bool m_bReady = false;
        public TextParser(int nItems)
        {
        }


        public void Read(String filename)
        {
            // The file name is joined to the current working directory with "/".
            Stream aFile = File.OpenRead(System.Environment.CurrentDirectory + "/" + filename);
            long nLength = aFile.Length;
            Byte[] aBytes = new byte[nLength];
            aFile.Read(aBytes, 0, (int) nLength);
            aFile.Close();
            Parse(aBytes);
            // Runs once, after the whole buffer has been parsed. The base version sets m_bReady.
            ParsedFinished();
        } 

        public virtual void Parse(Byte[] data)
        {
            StringBuilder aCurLine = new StringBuilder();
            List<String> aLine = new List<String>();
            // Byte 44 (comma) ends a field and bytes 13 or 10 end a line; every other byte becomes
            // one char of the same value. For example, "a,b\r\n" calls ParseLine with ["a","b"] at
            // the \r and then with [""] at the \n. Text after the last line break is never passed
            // to ParseLine.
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] == 44)
                {
                    aLine.Add(aCurLine.ToString());
                    aCurLine.Clear();
                }
                else if (data[i] == 13 || data[i] == 10)
                {
                    aLine.Add(aCurLine.ToString());
                    aCurLine.Clear();
                    ParseLine(aLine);
                    // The same list object is cleared and reused for every line, so ParseLine must
                    // copy any items it wants to keep.
                    aLine.Clear();
                }
                else
                {
                    aCurLine.Append((char) data[i]);
                }
            }
        }

        public virtual void ParseLine(List<String> strItems)
        {

        }

        public virtual void ParsedFinished()
        {
            m_bReady = true;
        }

        public static void CopyStream(System.IO.Stream input, System.IO.Stream output)
        {
            // Copies in 2000-byte chunks until Read returns 0, then flushes the output.
            byte[] buffer = new byte[2000];
            int len;
            while ((len = input.Read(buffer, 0, 2000)) > 0)
            {
                output.Write(buffer, 0, len);
            }
            output.Flush();
        }

        public static void CompressData(byte[] inData, out byte[] outData)
        {
            using (MemoryStream outMemoryStream = new MemoryStream())
            using (ZOutputStream outZStream = new ZOutputStream(outMemoryStream, zlibConst.Z_DEFAULT_COMPRESSION))
            using (Stream inMemoryStream = new MemoryStream(inData))
            {
                CopyStream(inMemoryStream, outZStream);
                // finish writes out the remaining zlib data; only after that does ToArray hold the
                // complete result.
                outZStream.finish();
                outData = outMemoryStream.ToArray();
            }
        }

        public static void DecompressData(byte[] inData, out byte[] outData)
        {
            // Built without a compression level, this ComponentAce ZOutputStream inflates what is
            // written to it, so the same copy path decompresses.
            using (MemoryStream outMemoryStream = new MemoryStream())
            using (ZOutputStream outZStream = new ZOutputStream(outMemoryStream))
            using (Stream inMemoryStream = new MemoryStream(inData))
            {
                CopyStream(inMemoryStream, outZStream);
                outZStream.finish();
                outData = outMemoryStream.ToArray();
            }
        }
    }
}
