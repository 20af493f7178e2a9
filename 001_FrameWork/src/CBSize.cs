namespace FrameWork
{
    /// <summary>
    /// A width (x) and height (y).
    /// </summary>
    public struct CBSize
    {
        public int x;
        public int y;

        public CBSize(short nX, short nY)
        {
            x = nX;
            y = nY;
        }
    }
}
