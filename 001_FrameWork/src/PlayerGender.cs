/*
 * Explicit values 0 to 4; PG_LAST at 5 is one past the last.
 */
namespace FrameWork
{
    public enum PlayerGender
    {
        PG_UNKNOWN = 0,
        PG_FEMALE = 1,
        PG_MALE = 2,
        PG_COMPUTER = 3,
        PG_CENTAUR = 4,
        PG_LAST = 5
    }
}
