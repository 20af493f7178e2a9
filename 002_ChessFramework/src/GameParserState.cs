namespace ChessFrameWork
{
    /// <summary>
    /// The state IGameParser exposes. Nothing in the code base implements IGameParser (PgnParser
    /// reads PGN for PgnDatabase) or reads a state, so the enum names none.
    /// </summary>
    public class GameParserState
    {
        public enum State
        {
        }
    }
}
