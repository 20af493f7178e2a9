namespace ChessFrameWork
{
    /// <summary>
    /// Type shell: ChessFrameWork.2.cs names GameParserState.State in IGameParser; the PGN part of
    /// issue 8 gives it its states.
    /// </summary>
    public class GameParserState
    {
        public enum State
        {
        }
    }
}
