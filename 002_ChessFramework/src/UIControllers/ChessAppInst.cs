/*
 * A process-wide holder for the current IChessApp, which stays null until something assigns it.
 */
namespace ChessFrameWork.UIControllers;

public static class ChessAppInst
{
    public static IChessApp Current { get; set; }
}
