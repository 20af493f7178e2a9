namespace FrameWork
{
    /// <summary>
    /// Process-wide switches; debugEnabled turns on the debug output of the account manager.
    /// </summary>
    public static class Config
    {
        public static bool debugEnabled = false;
    }
}
