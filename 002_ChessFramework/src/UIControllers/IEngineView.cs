/*
 * Declares an engine view with an engine, a multi-PV count, thread, pause, lock and edit switches,
 * and a read-only working position.
 */
using System;

namespace ChessFrameWork.UIControllers
{
    public interface IEngineView : IGameView, IChessCulturable, IMoveSource
    {
        IChessEngine Engine { get; set; }
        Int32 MultiPV { get; set; }
        Boolean CalcThreads { get; set; }
        Boolean Paused { get; set; }
        ChessPosition WorkingPosition { get; }
        Boolean CanEditNotation { get; set; }
        Boolean Locked { get; set; }
    }

}
