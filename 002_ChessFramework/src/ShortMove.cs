/*
 * Unpacks a move stored in an integer: bits 0–5 hold the from square, bits 6–11 the to square and
 * bits 12–14 the promotion piece.
 */
namespace ChessFrameWork
{
class ShortMove
{
  public ShortMove()
  {
    m_nMove = 0;
  }
	
  public ShortMove(ushort nMove)
  {
    m_nMove = nMove;
  }
	
  public ShortMove(uint nMove)
  {
    m_nMove = nMove;
  }

  public CBMove GetMove()
  {
    return new CBMove
	    {
		    From = (byte)(m_nMove & 0x3F),
		    To = (byte)((m_nMove >> 6) & 0x3F),
		    Prom = (Piece)((m_nMove >> 12) & 0x07)
	    };
  }

  private uint m_nMove;
}

} // namespace
