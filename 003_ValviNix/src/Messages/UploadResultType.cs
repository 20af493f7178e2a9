/*
 * Upload outcomes; besides OK and ERROR, NO_DATA, TOO_BIG_PIC and INVALID_SIZE.
 */
using ValviNix.Messages;

namespace ValviNix.Messages
{
  public enum UploadResultType
  {
    NONE = 0,
    OK = 1,
    ERROR = 2,
    NO_DATA = 3,
    TOO_BIG_PIC = 4,
    INVALID_SIZE = 5
  }
}
