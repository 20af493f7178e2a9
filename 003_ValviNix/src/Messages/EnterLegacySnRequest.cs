namespace ValviNix.Messages
{
    /// <summary>
    /// Enters a membership serial number for a signed-in user.
    /// </summary>
    public class EnterLegacySnRequest : TGenericRequest<SubmitSNResult>
    {
        public EnterLegacySnRequest(string user, string token) : base("enterlegacysn")
        {
            User = user;
            Token = token;
        }

        public string User { get; set; }

        public string Token { get; set; }

        public string SN { get; set; }
    }
}
