namespace ValviNix.Messages
{
    /// <summary>
    /// Checks that a token is valid for a user.
    /// </summary>
    public class VerifyRequest : TGenericRequest<VerifyResult>
    {
        public VerifyRequest(string user, string token) : base("verify")
        {
            User = user;
            Token = token;
        }

        public string User { get; set; }

        public string Token { get; set; }
    }
}
