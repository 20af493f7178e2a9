/*
 * Ducats transaction outcomes, including INVALID_RECEIVER and NOT_ENOUGH, with NONE as 0.
 */
namespace ValviNix.Messages
{
  public enum DucatsTransactionResultType
  {
    NONE = 0,
    OK = 1,
    INVALID_RECEIVER = 2,
    NOT_ENOUGH = 3,
    ERROR = 4
  }
}
