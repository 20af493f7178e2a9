/*
 * Eleven ranks numbered without gaps from GUEST 0 to VELLAZA 10.
 */
namespace ValviNix.Messages
{
  public enum ElraRelRank
  {
    GUEST = 0,
    PAWN = 1,
    KNIGHT = 2,
    BISHOP = 3,
    ROOK = 4,
    QUEEN = 5,
    KING = 6,
    TOPGM = 7,
    VIP = 8,
    SYSOP = 9,
    VELLAZA = 10
  }
}
