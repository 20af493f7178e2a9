/*
 * Declares a notation view with edit and navigation switches and annotation-editor requests.
 */
using System;

namespace ChessFrameWork.UIControllers
{
    public interface INotationView : IGameView, IChessCulturable, IAnnoEditorRequester
    {
        Boolean Editable { get; set; }
        Boolean Navigable { get; set; }
    }
}
