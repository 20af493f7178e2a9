namespace FrameWork
{
    /// <summary>
    /// Base of classes that keep bit flags in one int.
    /// </summary>
    public class IntFlags
    {
        protected int m_nFlags;

        /// <summary>
        /// True if any bit of the mask is set.
        /// </summary>
        public bool ISFLAG(int nMask)
        {
            return (m_nFlags & nMask) != 0;
        }

        /// <summary>
        /// Sets or clears every bit of the mask.
        /// </summary>
        public void SETFLAG(int nMask, bool b)
        {
            if (b) m_nFlags |= nMask;
            else m_nFlags &= ~nMask;
        }
    }
}
