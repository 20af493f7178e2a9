namespace ValviNix.Messages
{
    /// <summary>
    /// Enters a ducats serial number for a signed-in user.
    /// </summary>
    public class EnterDucatsSNRequest : TGenericRequest<SubmitSNResult>
    {
        public EnterDucatsSNRequest(string user, string token) : base("enterducatssn")
        {
            User = user;
            Token = token;
        }

        public string User { get; set; }

        public string Token { get; set; }

        public string SN { get; set; }
    }
}
