/*
 * Declares a settable side that a view shows.
 */
namespace ChessFrameWork.UIControllers
{
    public interface IFlippableView
    {
        Side SideToShow { get; set; }
    }
}
