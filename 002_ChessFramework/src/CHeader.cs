namespace ChessFrameWork
{
    /// <summary>
    /// Type shell: ChessFrameWork.2.cs names it in interface signatures; the game-model issue (8)
    /// gives it its members.
    /// </summary>
    public class CHeader
    {
    }
}
