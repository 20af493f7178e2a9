/*
 * Group categories with explicit values, so each category keeps its number even if members are
 * reordered or new ones are inserted.
 */
using System.Net.Sockets;

using System.Collections.Concurrent;
using System.Timers;


namespace FrameWork
{
    public enum GroupType
    {
        /// <summary>
        /// GROUPTYPE_UNKNOWN is 0, which is also the default value of an uninitialised GroupType
        /// field.
        /// </summary>
        GROUPTYPE_UNKNOWN              = 0,
        GROUPTYPE_PLAYING              = 1,
        GROUPTYPE_CHAT                 = 2,
        GROUPTYPE_TRAINING             = 3,
        GROUPTYPE_ANALYSIS             = 4,
        GROUPTYPE_BROADCASTS           = 5,
        GROUPTYPE_NEWS                 = 6,
        GROUPTYPE_TESTING              = 7,
        GROUPTYPE_TOURNAMENTS          = 8,
        GROUPTYPE_SIMULS               = 9,
        GROUPTYPE_VARIANTS             = 10,
        GROUPTYPE_STREAMING            = 11,
        GROUPTYPE_ISBANK               = 12,
        /// <summary>
        /// GROUPTYPE_NUM is 13, one past GROUPTYPE_ISBANK at 12, the last category.
        /// </summary>
        GROUPTYPE_NUM                  = 13
    }

}
