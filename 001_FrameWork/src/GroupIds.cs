/*
 * Fixed ids: GROUPID_NIL 0, GROUPID_ROOT 1, GROUPID_LOBBY 10, with 2 to 9 unnamed.
 */
namespace FrameWork
{
    public enum GroupIds
    {
        GROUPID_NIL = 0,
        GROUPID_ROOT = 1,
        GROUPID_LOBBY = 10
    }
}
