namespace ChessFrameWork.UIControllers
{
    /// <summary>
    /// The chess culture of a view (IChessCulturable). It carries no setting in this build: no
    /// view reads one.
    /// </summary>
    public class ChessCulture
    {
    }
}
