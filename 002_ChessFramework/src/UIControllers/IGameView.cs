/*
 * Base for the view interfaces here, exposing a settable game descriptor.
 */
namespace ChessFrameWork.UIControllers
{
    public interface IGameView
    {
        GameDescriptor GameDescriptor { get; set; }
    }
}
