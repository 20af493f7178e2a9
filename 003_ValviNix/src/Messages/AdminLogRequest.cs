namespace ValviNix.Messages
{
    /// <summary>
    /// Writes an entry about a user to the server log, with an administrator token.
    /// </summary>
    public class AdminLogRequest : TGenericRequest<LogResult>
    {
        public AdminLogRequest(string user, string adminToken) : base("adminlog")
        {
            User = user;
            Token = adminToken;
        }

        public string User { get; set; }

        public string Token { get; set; }

        public LogEventType Type { get; set; }

        public string Message { get; set; }
    }
}
