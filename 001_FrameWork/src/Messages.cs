namespace FrameWork
{
    /// <summary>
    /// The user-visible texts by key. No translated string table ships with the framework, so a
    /// text is its key read as words: "M_Invalid_password" gives "Invalid password".
    /// </summary>
    public static class Messages
    {
        public static string Mess(string strKey)
        {
            if (strKey.StartsWith("M_") || strKey.StartsWith("m_"))
                strKey = strKey.Substring(2);
            return strKey.Replace('_', ' ');
        }

        /// <summary>
        /// The text without its '~' accelerator marks.
        /// </summary>
        public static string TildLessMess(string strKey)
        {
            return Mess(strKey).Replace("~", "");
        }
    }
}
