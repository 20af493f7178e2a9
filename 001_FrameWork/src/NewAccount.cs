/*
 * Account creation outcomes numbered from 1, so the value 0 matches no member.
 */
namespace FrameWork
{
    public enum NewAccount
    {
        WAITFORDATA = 1,
        GUIDLIMIT = 2,
        USER_EXISTS = 3,
        SUCCESS = 4,
        FAILURE = 5,
        USER_RESERVEDNAME = 6,
        BAD_PASSWORD = 7
    }
}
