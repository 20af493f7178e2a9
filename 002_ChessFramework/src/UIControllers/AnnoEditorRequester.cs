/*
 * Declares an event that hands subscribers an annotation and a move index.
 */
namespace ChessFrameWork.UIControllers
{
    public delegate void OnAnnoEditorRequested(object _sender, CBAnnotation _anno, int _inxMove);

    public interface IAnnoEditorRequester
    {
        event OnAnnoEditorRequested OnAnnoEditorRequested;
    }
}
