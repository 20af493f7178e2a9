/*
 * Log outcome codes: NONE 0, OK 1 and NOTFOUND 2, nothing more.
 */
namespace ValviNix.Messages
{
  public enum LogResultType
  {
    NONE = 0,
    OK = 1,
    NOTFOUND = 2
  }
}
