/*
 * Ranks numbered from NONE = -1, so GUEST is 0 and VELLAZA is 10.
 */
using System.Windows;
using FrameWork;

namespace FrameWork
{
    /// <summary>
    /// Zusammenfassung für PlayerRankType.
    /// </summary>
    public enum PlayerRankType
    {
        NONE = -1,
        GUEST,
        PAWN,
        KNIGHT,
        BISHOP,
        ROOK,
        QUEEN,
        KING,
        TOPGM,
        VIP,
        SYSOP,
        VELLAZA,

        /// <summary>
        /// NUM is 11, the count of ranks from GUEST through VELLAZA, NONE excluded.
        /// </summary>
        NUM
    }

}
