namespace ValviNix.Messages
{
    /// <summary>
    /// A signed-in user: the user name and the token the service gave at login.
    /// </summary>
    public class ValviNixTicket
    {
        public string User { get; set; }

        public string Token { get; set; }
    }
}
