/*
 * Emoticon choices with implicit values counting up from EMOTICON_NONE at 0.
 */
namespace FrameWork
{
    public enum Emoticon
    {
        EMOTICON_NONE,
        EMOTICON_HAPPY,
        EMOTICON_WINK,
        EMOTICON_SAD,
        EMOTICON_ANGRY,
        EMOTICON_SURPRISED,
        EMOTICON_HUG,
        EMOTICON_KISS,
        EMOTICON_QUESTION,
        EMOTICON_LOL,
        EMOTICON_SLEEP,
        EMOTICON_UNFAIR,
        EMOTICON_SLAP,
        /// <summary>
        /// EMOTICON_NUM takes 13, the number of entries declared before it, EMOTICON_NONE included.
        /// </summary>
        EMOTICON_NUM
    }
}
