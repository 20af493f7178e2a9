namespace FrameWork
{
    /// <summary>
    /// One "NAME:VALUE" line of a calendar entry; the name ends at the first ':' or ';'.
    /// </summary>
    public class CalendarParameter
    {
        public CalendarParameter(string source)
        {
            int nEnd = source.IndexOfAny(new[] { ':', ';' });
            Name = (nEnd < 0 ? source : source.Substring(0, nEnd)).TrimStart('\r', '\n');
        }

        public string Name { get; }
    }
}
