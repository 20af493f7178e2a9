/*
 * Get user outcome codes: NONE 0, OK 1, NOTFOUND 3; no member is 2.
 */
namespace ValviNix.Messages
{
  public enum GetUserResultType
  {
    NONE = 0,
    OK = 1,
    NOTFOUND = 3
  }
}
