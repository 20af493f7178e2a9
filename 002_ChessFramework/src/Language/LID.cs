namespace FrameWork.Language
{
    /// <summary>
    /// Language ids, written as one byte.
    /// </summary>
    public enum LID : byte
    {
        English,
        German,
        Spanish,
        Italian,
    }
}
