/*
 * A [Flags] enum: OSFLAGS_NONE 0 means no bit set, OSFLAGS_VISTA is bit value 1.
 */
using System;

namespace FrameWork
{
    #region enumOSFlags
    [Flags]
    public enum OSFlags
    {
        OSFLAGS_NONE   = 0,
        OSFLAGS_VISTA  = 1
    }
    #endregion
}
