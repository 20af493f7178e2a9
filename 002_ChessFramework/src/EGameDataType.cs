using System;

namespace ChessFrameWork
{
    /// <summary>
    /// Bits of CBGameData's type field.
    /// </summary>
    [Flags]
    public enum EGameDataType
    {
        LIVEGAME = 1,
    }
}
