/*
 * Delete or undelete outcome codes, plus USER_NOT_FOUND; NONE is 0.
 */
namespace ValviNix.Messages
{
  public enum AccountDeleteResultType
  {
    NONE = 0,
    DELETE_OK = 1,
    UNDELETE_OK = 2,
    USER_NOT_FOUND = 3
  }
}
