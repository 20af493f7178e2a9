namespace FrameWork
{
    /// <summary>
    /// A time (of day or a span) in hundredths of a second.
    /// </summary>
    public class CBTime
    {
        private int m_nTime;

        public CBTime(int nTime)
        {
            m_nTime = nTime;
        }

        public int GetTime()            { return m_nTime; }
        public int GetTimeInSeconds()   { return m_nTime / 100; }

        public static int ToCBTime(int nMilliSeconds)   { return nMilliSeconds / 10; }
        public static int ToMilliSeconds(int nCBTime)   { return nCBTime * 10; }
    }
}
