namespace ValviNix.Messages
{
    /// <summary>
    /// Sets the validated flag of a user's credit card ID, with an administrator token.
    /// </summary>
    public class AdminSetValidatedCardRequest : TGenericRequest<CreditCardsResult>
    {
        public AdminSetValidatedCardRequest(string user, string adminToken) : base("adminsetvalidatedcard")
        {
            User = user;
            Token = adminToken;
        }

        public string User { get; set; }

        public string Token { get; set; }

        public int ID { get; set; }

        public bool Validated { get; set; }
    }
}
