/*
 * Extension methods that read and rewrite a Piece's side by masking its bits, so the kind survives
 * every change and NULL stays NULL when the side is set or flipped.
 */
namespace ChessFrameWork
{
    /// <summary>
    /// A piece's kind is its low three bits, bit 3 marks black.
    /// </summary>
    public static class PieceExt
    {
        public static Piece Nominal(this Piece _pc)
        {
            return (Piece)((int)_pc & 7);
        }

        public static Side Side(this Piece _pc)
        {
            return ((int)_pc & 8) != 0 ? ChessFrameWork.Side.BLACK : ChessFrameWork.Side.WHITE;
        }

        public static Piece SetSide(this Piece _pc, Side _sd)
        {
            // Clears bit 3 before adding the new one, so 9 set to WHITE gives 1.
            return _pc == Piece.NULL ? Piece.NULL : (Piece)(((int)_pc & 7) | (_sd == ChessFrameWork.Side.BLACK ? 8 : 0));
        }

        public static Piece ChangeSide(this Piece _pc)
        {
            // XOR flips only bit 3.
            return _pc == Piece.NULL ? Piece.NULL : (Piece)((int)_pc ^ 8);
        }
    }
}
