/*
 * Reads one text line character by character from a TextReader.
 */
using System.IO;
using System.Linq;
using System.Text;

namespace ChessFrameWork
{
    internal static class UCIReader
    {
        /// <summary>
        /// Stops at CR or LF, so the LF of a CR LF pair comes back as an empty line next call. End
        /// of stream before a break returns null, dropping partial text.
        /// </summary>
        public static string ReadLineMy ( this TextReader _rdr )
        {
            var sb = new StringBuilder ();
            bool bNL = false;
            while ( true )
            {
                var iNext = _rdr.Read ();
                if  ( iNext < 0 )
                    break;

                if  ( iNext == '\r' || iNext == '\n' )
                {
                    bNL = true;
                    break;
                }
                else
                    sb.Append ( (char)iNext );
            }

            return bNL ? sb.ToString () : null;
        }
    }
}
