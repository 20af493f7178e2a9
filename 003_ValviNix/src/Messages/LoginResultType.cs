/*
 * Result codes for a login attempt, each pinned to an explicit number.
 */
namespace ValviNix.Messages
{
    public enum LoginResultType
    {
        NONE = 0,
        OK = 1,
        TEMP_PASSWORD_OK = 2,
        NOTFOUND = 3,
        PASSWORD_WRONG = 4,
        LOCKED = 5,
        UNKNOWN_APP = 6,
        EXPIRED = 7,
        NO_ADMIN = 8,
        BLOCKED = 9,
        EMAIL_NOT_CONFIRMED = 10,
        /// <summary>
        /// Sits at 99, outside the consecutive run from 0 to 10.
        /// </summary>
        AccountValidationNeeded = 99
    }
}
