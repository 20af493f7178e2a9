namespace ValviNix.Messages
{
    /// <summary>
    /// Credits ducats to a user, with an administrator token.
    /// </summary>
    public class AdminAddDucatsRequest : TGenericRequest<DucatsTransactionResult>
    {
        public AdminAddDucatsRequest(string user, string adminToken) : base("adminaddducats")
        {
            User = user;
            Token = adminToken;
        }

        public string User { get; set; }

        public string Token { get; set; }

        public int Ducats { get; set; }

        public string Subject { get; set; }
    }
}
