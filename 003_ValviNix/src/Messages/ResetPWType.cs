/*
 * Reset PW outcomes, separating name lookup, email lookup, blocked email, unknown link and invalid
 * PW.
 */
namespace ValviNix.Messages
{
  public enum ResetPWType
  {
    NONE = 0,
    OK = 1,
    EXISTS = 2,
    NAME_NOTFOUND = 3,
    EMAIL_BUT_NO_NAME = 4,
    EMAIL_NOTFOUND = 5,
    EMAIL_BLOCKED = 6,
    UNKNOWN_LINK = 7,
    INVALID_PW = 8
  }
}
