/*
 * Change PW outcome codes; OLD_PW_MISMATCH and INVALID_PW are separate failures.
 */
namespace ValviNix.Messages
{
  public enum ChangePWResultType
  {
    NONE = 0,
    OK = 1,
    OLD_PW_MISMATCH = 2,
    INVALID_PW = 3
  }
}
