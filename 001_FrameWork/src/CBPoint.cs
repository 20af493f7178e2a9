namespace FrameWork
{
    /// <summary>
    /// A point (x, y).
    /// </summary>
    public struct CBPoint
    {
        public int x;
        public int y;

        public CBPoint(short nX, short nY)
        {
            x = nX;
            y = nY;
        }
    }
}
