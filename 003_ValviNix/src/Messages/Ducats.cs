namespace ValviNix.Messages
{
    /// <summary>
    /// An amount of ducats, in whole ducats and cents.
    /// </summary>
    public class Ducats
    {
        public int Ducat { get; set; }

        public int Cents { get; set; }
    }
}
