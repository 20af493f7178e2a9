/*
 * Exception type for zlib stream errors; it derives from IOException.
 */
using System;
using System.IO;

namespace ComponentAce.Compression.Libs.zlib
{
    public class ZStreamException : IOException
    {
        public ZStreamException() : base()
        {
        }
        public ZStreamException(String s) : base(s)
        {
        }
    }
}
