namespace ValviNix.Messages
{
    /// <summary>
    /// The reply to a serial number: the days or the ducats it gave.
    /// </summary>
    public class SubmitSNResult : TGenericResult<SubmitSNResultType>
    {
        public int Days { get; set; }

        public bool Premium { get; set; }

        public int ducats { get; set; }
    }
}
