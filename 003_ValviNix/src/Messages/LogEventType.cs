/*
 * Log levels rising numerically from DEBUG 1 to CRITICAL 5, NONE 0.
 */
namespace ValviNix.Messages
{
  public enum LogEventType
  {
    NONE = 0,
    DEBUG = 1,
    INFO = 2,
    WARNING = 3,
    ERROR = 4,
    CRITICAL = 5
  }
}
