/*
 * Tests and changes bit flags on plain ints and on flags enums. The generic forms widen both
 * values to long so that one code path serves the enum types.
 */
using System;

namespace FrameWork
{
    /// <summary>
    /// Flag tests and changes on an int or a flags enum; Set returns the new value.
    /// </summary>
    public static class IntFlagsExt
    {
        public static bool Is(this int flags, int flag)
        {
            return (flags & flag) != 0;
        }

        public static int Set(this int flags, int flag, bool on)
        {
            // Set(5, 4, false) gives 5 & ~4 = 1, and Set(1, 4, true) gives 5.
            return on ? flags | flag : flags & ~flag;
        }

        public static bool Is<T>(this T flags, T flag) where T : struct, Enum
        {
            return (Convert.ToInt64(flags) & Convert.ToInt64(flag)) != 0;
        }

        public static bool IsAny<T>(this T flags, T mask) where T : struct, Enum
        {
            return (Convert.ToInt64(flags) & Convert.ToInt64(mask)) != 0;
        }

        public static T Set<T>(this T flags, T flag, bool on) where T : struct, Enum
        {
            long n = Convert.ToInt64(flags), f = Convert.ToInt64(flag);
            // Enum.ToObject turns the combined long back into a value of T.
            return (T)Enum.ToObject(typeof(T), on ? n | f : n & ~f);
        }
    }
}
