/*
 * NotifySwitch outcome codes: NONE 0, OK 1 and FAILURE 2, nothing more.
 */
namespace ValviNix.Messages
{
  public enum NotifySwitchResultType
  {
    NONE = 0,
    OK = 1,
    FAILURE = 2
  }
}
