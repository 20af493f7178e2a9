/*
 * Move64 holds one move, built from either a MoveRecord or a CBMove, with from and to squares, a
 * promotion byte and a move-type bit field, and checks it against a ChessPosition. IsLegal handles
 * castling from the low four bits of moveType using castle rights and attacked-square tests. Any
 * other move is executed on a new position built from rPos, and the move is rejected if the king
 * is then attacked.
 */
namespace ChessFrameWork;
public class Move64 : Attack
{
    public Move64(MoveRecord rMR)
    {
        frSq = new Square(rMR.frSq);
        toSq = new Square(rMR.toSq);
        prom = rMR.nProm;
        // Both constructors leave captured piece and moving piece at zero; neither source value is
        // read here.
        capt = (byte)0;
        piece = (byte)0;
        moveType = rMR.nType;
    }
    public Move64(CBMove aCBMove)
    {
        frSq = new Square(aCBMove.From);
        toSq = new Square(aCBMove.To);
        prom = (byte)aCBMove.Prom;
        capt = (byte)0;
        piece = (byte)0;
        moveType = aCBMove.Type;
    }
    public byte GetPromotion()
    {
        return prom;
    }
    public bool IsLegal(ChessPosition rPos)
    {
        if ((byte)toSq < 0) { return false; }
        Board b = rPos.GetBoard();
        // Only the values 1, 2, 4 and 8 of the low four bits match a case; any other nonzero
        // combination skips every check and returns true.
        if ((moveType & 15) != 0)
        {
            switch (moveType & 15)
            {
                case 1:
                    if (!rPos.CastleRights.IsW000()) { return false; }
                    // Each castling case checks three fixed squares, passing the castling side's
                    // own colour to CheckSq.
                    if (Attack.CheckSq(b, 32, Side.WHITE)) { return false; }
                    if (Attack.CheckSq(b, 24, Side.WHITE)) { return false; }
                    if (Attack.CheckSq(b, 16, Side.WHITE)) { return false; }
                    break;
                case 2:
                    if (!rPos.CastleRights.IsW00()) { return false; }
                    if (Attack.CheckSq(b, 32, Side.WHITE)) { return false; }
                    if (Attack.CheckSq(b, 40, Side.WHITE)) { return false; }
                    if (Attack.CheckSq(b, 48, Side.WHITE)) { return false; }
                    break;
                case 4:
                    if (!rPos.CastleRights.IsB000()) { return false; }
                    if (Attack.CheckSq(b, 39, Side.BLACK)) { return false; }
                    if (Attack.CheckSq(b, 31, Side.BLACK)) { return false; }
                    if (Attack.CheckSq(b, 23, Side.BLACK)) { return false; }
                    break;
                case 8:
                    if (!rPos.CastleRights.IsB00()) { return false; }
                    if (Attack.CheckSq(b, 39, Side.BLACK)) { return false; }
                    if (Attack.CheckSq(b, 47, Side.BLACK)) { return false; }
                    if (Attack.CheckSq(b, 55, Side.BLACK)) { return false; };
                    break;
            }
        }
        else
        {
            // Executes the move on a position constructed from rPos, not on rPos itself.
            ChessPosition cpr = new ChessPosition(rPos);
            cpr.Execute(this);
            Square kingSq = new Square();
            // If Execute passes the turn, a non-white side to move means white just moved, so the
            // white king is checked.
            if (cpr.GetSideToMove() != Side.WHITE)
            {
                kingSq = cpr.GetWKingSq();
            }
            else
            {
                kingSq = cpr.GetBKingSq();
            }
            Side attSide = cpr.GetSideToMove();
            // The flip turns the new side to move back into the mover's colour, which is the side
            // passed to CheckSq, as in the castling cases.
            if (attSide == Side.BLACK)
            {
                attSide = Side.WHITE;
            }
            else
            {
                attSide = Side.BLACK;
            }
            if (Attack.CheckSq(cpr.GetBoard(), (int)kingSq, attSide))
            {
                return false;
            }
        }
        return true;
    }
     
    public Square frSq { get; set; }
    public Square toSq { get; set; }
    public byte piece { get; set; }
    public byte prom { get; set; }
    public byte capt { get; set; }
    public byte moveType { get; set; }
    public Square GetFrom()
    {
        return frSq;
    }
    public Square GetTo()
    {
        return toSq;
    }
    public override string ToString()
    {
        return frSq.ToString() + "-" + toSq.ToString();
    }
}
