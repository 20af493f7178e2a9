/*
 * Gives a CBNCode's enum name with each "CBN_" occurrence removed.
 */
using System;

namespace FrameWork
{
    public static class CBNCodeExt
    {
        public static string ToIOC(this CBNCode _nat)
        {
            return _nat.ToString().Replace("CBN_", "");
        }
    }
}
