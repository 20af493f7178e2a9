/*
 * Checks that every character of a string is 7-bit ASCII; null or empty input counts as ASCII.
 */
using System.Linq;

namespace FrameWork
{
    public static class ASCIIChecker
    {
        public static bool IsASCII(string _str)
        {
            if (string.IsNullOrEmpty(_str))
            {
                return true;
            }

            return _str.All(_ch => _ch <= 127);
        }
    }
}
