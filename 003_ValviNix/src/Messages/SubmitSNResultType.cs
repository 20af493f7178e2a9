/*
 * SN submission outcomes, with ALREADY_USED and WAITING_FOR_SERVER besides INVALID and ERROR.
 */
namespace ValviNix.Messages
{
  public enum SubmitSNResultType
  {
    NONE = 0,
    OK = 1,
    INVALID = 2,
    ALREADY_USED = 3,
    WAITING_FOR_SERVER = 4,
    ERROR = 5
  }
}
