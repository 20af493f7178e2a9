/*
 * Declares a settable chess culture, shared here by the book, engine and notation views.
 */
namespace ChessFrameWork.UIControllers
{
    public interface IChessCulturable
    {
        ChessCulture ChessCulture { get; set; }
    }
}
