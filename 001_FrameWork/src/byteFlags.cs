namespace FrameWork
{
    /// <summary>
    /// Base of classes that keep bit flags in one byte.
    /// </summary>
    public class byteFlags
    {
        protected byte m_bFlags;

        public bool ISFLAG(byte n)
        {
            return (m_bFlags & n) != 0;
        }

        public void SETFLAG(byte n, bool b)
        {
            if (b) m_bFlags |= n;
            else m_bFlags &= (byte)~n;
        }
    }
}
