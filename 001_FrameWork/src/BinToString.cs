/*
 * Packs bytes into printable text at six bits per character and unpacks it again, and also formats
 * bytes as lowercase hex. Each 6-bit group is stored as a character offset from '?' (BASECHAR - 1
 * = 63), so characters run from '?' to '~'. StringToByteArray reverses this and writes whole bytes
 * only.
 */
using System;
using System.Linq;
using System.Text;

namespace FrameWork
{
    public static class BinToString
    {
        private const Byte BASECHAR = 64;

        public static int StringToByteArray(Byte[] pBuf, ref int rBufLen, String rStr)
        {
            int nInd    = 0;
            int nWBits  = 0;
            Byte ch = 0;

            rBufLen = 0;

            for (int i = 0; i < rStr.Length; i++)
            {
                SByte nc = (SByte)rStr[i];
                // Valid characters are 63 to 126. Any other character stops the conversion with 1,
                // and rBufLen stays 0.
                if (nc < (BASECHAR - 1) || nc > (BASECHAR + 62))
                {
                    // this is not a valid string to convert
                    return 1;
                }
                nc -= BASECHAR - 1;

                // nWBits counts the bits already filled in ch. After one character it is 6, so the
                // next character is split: its top 2 bits finish the byte and its low 4 bits start
                // the next, leaving nWBits at 4.
                if (nWBits <= (8 - 6))
                {   // we can write 6 bits to the current byte
                    ch |= (Byte)(nc << (8 - 6 - nWBits));
                    nWBits += 6;
                    if (nWBits >= 8)
                    {
                        nWBits -= 8;
                        pBuf[nInd++] = ch;
                        ch = 0;
                    }
                }
                else
                {   // we need to scatter the 6 bits to 2 bytes
                    nWBits -= 2; // copy 2 high bits
                    ch |= (Byte)(nc >> nWBits);
                    pBuf[nInd++] = ch;
                    ch = (Byte)(nc << (8 - nWBits));
                    // last 2 bits remaining here
                }
            }
            // Bits still in ch after the last character are not written, so 4 characters yield 3
            // bytes and 3 characters yield 2.
            rBufLen = nInd;
            return 0;
        }

	    public static Int32 ByteArrayToString(Byte[] pBuf, int nBufLen, ref String rStr)
        {
            if (nBufLen > 0)
            {	// storage needed : 4 bytes for 3
                Byte[] strBuf = new Byte[nBufLen * 3];
            
                Int32 iBufInd = 0;
                Int32 iInd = 0;
                Int32 iBits = 0;
                while (iInd < nBufLen)
                {
                    if (iBits <= 2)
                    {
                        strBuf[iBufInd++] = (Byte)(((pBuf[iInd] >> (2 - iBits)) & 0x3f)+BASECHAR-1);
                        iBits += 6;
                        if (iBits >= 8)
                        {
                            iBits -= 8;
                            iInd++;
                        }
                    }
                    else
                    {
                        iBits -= 2;
                        strBuf[iBufInd]		= (Byte)((pBuf[iInd] << iBits) & 0x3f);
                        iInd++;
                        if (iInd < nBufLen)
                        {
                            strBuf[iBufInd] |= (Byte)((pBuf[iInd] >> (8 - iBits)) & 0x3f);
                        }
                        else
                        {
                            // When the input ends, the missing low bits stay zero, and resetting
                            // iBits lets the loop end.
                            iBits = 0;
                        }
                        strBuf[iBufInd++] += BASECHAR-1;
                    }
                }
                strBuf[iBufInd] = 0;
                for (Int32 i = 0; i < iBufInd; i++)
                {
                    // rStr is appended to, not replaced, so callers pass an empty string to get
                    // only the encoding; the terminating zero is not copied.
                    rStr += (char)strBuf[i];
                }
            }
            else
            {
                rStr = "";
            }
            return 0;
        }

        public static string ToHexString(byte[] _data)
        {
            StringBuilder Result = new StringBuilder(_data.Length * 2);

            // Each byte gives two lowercase hex digits, e.g. {0x0A, 0xFF} gives "0aff".
            foreach (byte data in _data) Result.Append($"{data:x2}");

            return Result.ToString();

        }
    }


}
