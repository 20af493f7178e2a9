namespace FrameWork
{
    /// <summary>
    /// Base of classes that keep bit flags in one short.
    /// </summary>
    public class shortFlags
    {
        protected short m_sFlags;
    }
}
