/*
 * Gives each user message type a fixed integer code, so the type can travel as a plain number and
 * map back to one name. Most requests sit next to their reply, as REQ_ENGINENAMES 0 and
 * ENGINENAMES 1. The numbers leave gaps at 5 to 19, 46 to 59 and 70 to 199.
 */
namespace FrameWork
{
    public enum TeraBrainUserMsgType
    {
        TBUSER_REQ_ENGINENAMES = 0,
        TBUSER_ENGINENAMES = 1,

        TBUSER_REQ_USERENTRIES = 2,
        TBUSER_USERENTRIES = 3,
        TBUSER_CHAT_TO_ALL = 4,

        /// <summary>
        /// The codes jump from 4 to 20 here. Every value is set explicitly, so adding a member
        /// elsewhere does not shift this code or any other.
        /// </summary>
        TBUSER_INJECT_GAME = 20,

        TBUSER_CHESSSERVER_LOGIN = 21,
        TBUSER_CHESSSERVER_LOGOUT = 22,

        TBUSER_CONFIRM_LOGIN = 23,

        TBUSER_HOTPOSITION = 24,
        TBUSER_REQ_HOTPOSITION = 25,

        TBUSER_CONFIRM_REQUEST = 26,
        TBUSER_DEEP_CHECK = 27,
        TBUSER_DEEP_VAR = 28,

        TBUSER_BEGIN_DONATION = 29,
        TBUSER_END_DONATION = 30,

        TBUSER_SLAVE_ANALYSIS = 31,

        TBUSER_RETRACT_REQUEST = 32,
        TBUSER_RETRACT = 33,

        TBUSER_SUBMIT_POSITION = 34,
        TBUSER_SUBMIT_POSITION_DONE = 35,

        TBUSER_SUBMIT_GAME = 36,
        TBUSER_SUBMIT_GAME_RESPONSE = 37,

        TBUSER_ANALYSE_GAME = 38,
        TBUSER_ANALYSE_GAME_RESPONSE = 39,

        TBUSER_COMMENTS = 40,
        TBUSER_REQ_COMMENTS = 41,
        TBUSER_ADD_COMMENT = 42,
        TBUSER_COMMENT_FEEDBACK = 43,
        TBUSER_REFRESH_COMMENT = 44,
        TBUSER_CONFIRMCOMMENT_REQUEST = 45,

        /// <summary>
        /// From this point the codes run from 60 to 69 without a break and pair requests with their
        /// data replies.
        /// </summary>
        TBUSER_REQ_RANKINGLIST = 60,
        TBUSER_RANKINGLIST = 61,
        TBUSER_BACKUP_DATABASES = 62,
        TBUSER_TEST = 63,
        TBUSER_ADMIN_RESET_RANKING = 64,
        TBUSER_ADMIN_BLOCK_DISCOVERY = 65,

        TBUSER_REQUEST_PERSONALDATA = 66,
        TBUSER_USERDATA = 67,

        TBUSER_REQUEST_LOCALTREE = 68,
        TBUSER_LOCALTREE = 69,

        // Fastclickers
        TBUSER_SUSPICIOUS_LINE = 200,
        TBUSER_RESET_LINE = 201,
        TBUSER_FEEDBACK_ON_LINE = 202,
        TBUSER_SET_MACHINE_FACTOR = 203,
    }
}
