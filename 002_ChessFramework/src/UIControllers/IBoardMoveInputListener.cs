/*
 * Lets board views register listeners that are told when move input begins on a square, when its
 * target changes, and when it ends, with a cancel flag.
 */
namespace ChessFrameWork.UIControllers
{
    public interface IMoveInputStates
    {
        void AddOnMoveInputStates(IBoardMoveInputListener _lstnr);
        void RemoveOnMoveInputStates(IBoardMoveInputListener _lstnr);
    }

    public interface IBoardMoveInputListener
    {
        void OnBeginMoveInput(object _sender, GameDescriptor _gd, int _from);
        void OnToChangedMoveInput(object _sender, GameDescriptor _gd, int _newto);
        void OnEndMoveInput(object _sender, GameDescriptor _gd, bool _canceled);
    }
}
