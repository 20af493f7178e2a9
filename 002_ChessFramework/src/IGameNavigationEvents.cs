namespace ChessFrameWork
{
    /// <summary>
    /// The listener IGameNavigation takes. Nothing in the code base implements IGameNavigation or
    /// calls a member of its listener, so it declares none.
    /// </summary>
    public interface IGameNavigationEvents
    {
    }
}
