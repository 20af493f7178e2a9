/*
 * Negative values are refusals or errors, 0 is GROUPACCESS_OK and 1 is GROUPACCESS_FULL.
 */
namespace FrameWork
{
    public enum GroupAccessResult
    {
        GROUPACCESS_ERROR = -10,
        GROUPACCESS_INSUFFICIENTRANK = -9,
        GROUPACCESS_DENIED = -8,
        GROUPACCESS_NOSERIAL = -7,
        GROUPACCESS_OK = 0,
        GROUPACCESS_FULL = 1
    }
}
