/*
 * Result codes for a create request, with explicit values so each code keeps a fixed number.
 */
namespace ValviNix.Messages
{
    public enum CreateResultType
    {
        /// <summary>
        /// Zero is also the enum's default, so an unset result reads as NONE.
        /// </summary>
        NONE = 0,
        UNKNOWNLINK = 1,
        OK = 2,
        INVALID_USERNAME = 3,
        INVALID_PASSWORD = 4,
        INVALID_PW_QUESTION = 5,
        INVALID_PW_ANSWER = 6,
        INVALID_EMAIL = 7,
        USER_EXISTS = 8,
        MAIL_EXISTS = 9,
        ALREADY_CREATED = 10,
        LINK_NOT_VALID_ANYMORE = 11,
        LINK_USED_ALREADY = 12
    }
}
