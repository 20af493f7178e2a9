/*
 * Account update outcomes: OK, NOT_FOUND, MAIL_EXISTS or INVALID_EMAIL, with NONE 0.
 */
namespace ValviNix.Messages
{
  public enum UpdateAccountResultType
  {
    NONE = 0,
    OK = 1,
    NOT_FOUND = 2,
    MAIL_EXISTS = 3,
    INVALID_EMAIL = 4
  }
}
