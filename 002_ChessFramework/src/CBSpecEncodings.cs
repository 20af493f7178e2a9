using System.Text;

namespace ChessFrameWork
{
    public static class CBSpecEncodings
    {
        /// <summary>
        /// UTF-8 that throws on invalid bytes, for DataBuffer.ReadStringSafe.
        /// </summary>
        public static Encoding UTF8Exc { get; } = new UTF8Encoding(false, true);
    }
}
