namespace ValviNix.Messages
{
    /// <summary>
    /// One step (tcmd) of ducats transaction transid from one account to another; from, to and comment are Base64.
    /// </summary>
    public class DucatsTransactionRequest : TGenericRequest<DucatsTransactionResult2>
    {
        public DucatsTransactionRequest(string user, string token) : base("ducatstransaction")
        {
            User = user;
            Token = token;
        }

        public string User { get; set; }

        public string Token { get; set; }

        public int tcmd { get; set; }

        public string from { get; set; }

        public string to { get; set; }

        public string comment { get; set; }

        public int ducat { get; set; }

        public int cent { get; set; }

        public int transid { get; set; }
    }
}
