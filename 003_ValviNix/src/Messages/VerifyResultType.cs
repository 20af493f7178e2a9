/*
 * Verify outcome codes: NONE 0, OK 1, ILLEGAL_TOKEN 2, OK_ADMIN 3.
 */
namespace ValviNix.Messages
{
    public enum VerifyResultType
    {
        NONE = 0,
        OK = 1,
        ILLEGAL_TOKEN = 2,
        OK_ADMIN = 3
    }
}
