namespace ValviNix.Messages
{
    /// <summary>
    /// The data of one account in a multi-user reply.
    /// </summary>
    public class UserData
    {
        public string User { get; set; }

        public string Email { get; set; }

        public bool Admin { get; set; }

        public Subscription[] ValidSubscriptions { get; set; }
    }
}
