namespace ValviNix.Messages
{
    /// <summary>
    /// Ends a user's subscription of Type, with an administrator token.
    /// </summary>
    public class AdminEndSubscriptionRequest : TGenericRequest<SubscriptionResult>
    {
        public AdminEndSubscriptionRequest(string user, string adminToken) : base("adminendsubscription")
        {
            User = user;
            Token = adminToken;
        }

        public string User { get; set; }

        public string Token { get; set; }

        public AccountSubscriptionType Type { get; set; }
    }
}
