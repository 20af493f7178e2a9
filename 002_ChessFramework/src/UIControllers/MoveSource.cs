namespace ChessFrameWork.UIControllers
{
    /// <summary>
    /// Raised when a pawn move needs a piece choice; the answer comes back through FirePromMove.
    /// </summary>
    public delegate void OnPromRequested(object _sender, int _from, int _to, Side _sd);

    public delegate void OnMoveInput(object _sender, GameDescriptor _gd, CBMove _mv);

    /// <summary>
    /// Each source raises its own input event instead of broadcasting moves.
    /// </summary>
    public interface IMoveSource
    {
        // maybe that it's more sober to multicast the move, but this is more punctual
        event OnMoveInput OnMoveInput;
    }

    public interface IPromMoveSource : IMoveSource
    {
        event OnPromRequested OnPromRequested;
        /// <summary>
        /// Completes a pending promotion with the chosen piece.
        /// </summary>
        void FirePromMove(int _from, int _to, Piece _pc);
    }

}
