namespace ValviNix.Messages
{
    /// <summary>
    /// Adds Days to a user's subscription of Type, with an administrator token.
    /// </summary>
    public class AdminExtendSubscriptionRequest : TGenericRequest<SubscriptionResult>
    {
        public AdminExtendSubscriptionRequest(string user, string adminToken) : base("adminextendsubscription")
        {
            User = user;
            Token = adminToken;
        }

        public string User { get; set; }

        public string Token { get; set; }

        public AccountSubscriptionType Type { get; set; }

        public bool AutoRenewal { get; set; }

        public int Days { get; set; }
    }
}
