/*
 * Declares the board view contract: it combines the game, move, promotion, input-state and flip
 * interfaces and adds display settings, input options, a per-side move helper and a move-next
 * event.
 */
using System;
using System.ComponentModel;
using System.Text.Json;

using FrameWork;
using System.Text.Encodings.Web;

namespace ChessFrameWork.UIControllers
{
    public interface IBoardView : IGameView, IPromMoveSource, IMoveSource, IMoveInputStates, IFlippableView
    {
        bool AlwaysQueen { get; set; }
        bool MarkLastMove { get; set; }
        bool SingleClickInput { get; set; }
        int CellSz { get; }
        bool ShowCoordinates { get; set; }
        string PiecesDesignString { get; set; }
        string BoardDesignString { get; set; }
        bool PreMove { get; set; }
        ICanMoveHelper CanMove { get; }
        bool Navigable { get; set; }

        // move next of the current line is requested, EventAgr is HandledEventArgs
        event EventHandler<HandledEventArgs> OnMoveNext;
    }

    public interface ICanMoveHelper
    {
        /// <summary>
        /// Indexed by side, so each side's flag is read and set separately.
        /// </summary>
        bool this[Side _sd] { get; set; }
    }
}
