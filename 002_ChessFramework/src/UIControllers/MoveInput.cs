/*
 * Declares delegates for view notifications and for go-to-next requests that carry a game
 * descriptor.
 */
namespace ChessFrameWork.UIControllers
{
    public delegate void OnViewHandler(object _sender, IGameView _viw);

    public delegate void OnGotoNextRequested(object _sender, GameDescriptor _gd);
}
