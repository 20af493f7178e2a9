namespace ChessFrameWork
{
    /// <summary>
    /// A game: its moves from a start position. A new game starts from the initial position.
    /// </summary>
    public class CBGame
    {
        public CBGame()
        {
            Moves = new CBMoves();
        }

        public CBMoves Moves { get; set; }
    }
}
