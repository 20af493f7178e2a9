/*
 * Defines flag values that combine with bitwise OR into one int, one bit per member. For example,
 * BIT_CHAT_TOALL | BIT_CHAT_ANY gives 0x6, and a test such as (value & BIT_CHAT_ANY) != 0 reads a
 * single flag back.
 */
using System;
using FrameWork;

namespace FrameWork
{
    [Flags]
    public enum bits
    {
        BIT_CHAT_TOALL = 0x00000002,
        BIT_CHAT_ANY = 0x00000004,
        BIT_CHAT_BYRANK = 0x00000008,
        BIT_CHALLENGE_ANY = 0x00000010,
        BIT_CHALLENGE_BYRANK = 0x00000020,
        /// <summary>
        /// No member uses bits 0x1, 0x40 or 0x80, so the values jump from 0x20 to 0x100 here.
        /// </summary>
        BIT_COMPUTERS_ALLOWED = 0x00000100,
        BIT_CENTAURS_ALLOWED = 0x00000200,
        BIT_BROADCASTS_ALLOWED = 0x00000400,
        BIT_NETMEETING_ALLOWED = 0x00000800,
        BIT_ANALYSIS_ONLY = 0x00001000,
        BIT_HTML_UPLOAD_ALLOWED = 0x00004000,
        BIT_TOURNAMENTS_ONLY = 0x00002000,
        BIT_SYSOP_TOURNAMENTS_ONLY = 0x00008000,
        BIT_SIMULS_ONLY = 0x00010000,
        BIT_TITLED_SIMULS_ONLY = 0x00020000,
        BIT_SETMOVES_ALLOWED = 0x00040000,
        BIT_STREAMING_ALLOWED = 0x00080000,
        BIT_PICTUREUPLOAD_ALLOWED = 0x00100000,
        BIT_CHESS_VARIANTS_ALLOWED = 0x00200000,
        BIT_SERIAL_REQUIRED = 0x00400000,
        BIT_ROBOT_TOURNAMENT_ONLY = 0x00800000,
        BIT_YES2CHESS = 0x01000000,
        BIT_CANEXPIRE = 0x02000000,
        BIT_ALLROUND_ROOM = 0x04000000,
        BIT_NEWSTREAMING_ROOM = 0x08000000,
    }
}
