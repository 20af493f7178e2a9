/*
 * Declares a book view that holds a chess book and flags selecting which details are displayed.
 */
using System;
using System.Text.Json;

using FrameWork;

namespace ChessFrameWork.UIControllers
{
    public interface IBookView : IGameView, IChessCulturable, IMoveSource
    {
        IChessBook Book { get; set; }
        BookDisplayType BookDisplayType { get; set; }
    }

    [Flags]
    public enum BookDisplayType
    {
        /// <summary>
        /// GameCount|Elo gives 0x03; None is zero, so HasFlag(None) is true for any value and None
        /// must be tested by equality.
        /// </summary>
        None = 0x00,
        GameCount = 0x01,
        Elo = 0x02,
        Year = 0x04,
        Bars = 0x08,
        Perf = 0x10,
        Weight = 0x20
    }
}
