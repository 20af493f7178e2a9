/*
 * Game variants numbered 0 to 5; GAME_TYPE_COUNT is 6, the number of variants declared before it.
 */
namespace FrameWork
{
    public enum GameType
    {
	    GAME_TYPE_CLASSICAL_CHESS,
	    GAME_TYPE_GIVEAWAY_CHESS,
	    GAME_TYPE_CHESS_960,
	    GAME_TYPE_OUK_CHATRANG,
	    GAME_TYPE_TWIN_CHESS,
	    GAME_TYPE_ILLEGAL_CHESS,
	    GAME_TYPE_COUNT
    }
}
