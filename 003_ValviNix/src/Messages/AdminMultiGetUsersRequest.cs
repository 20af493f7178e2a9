namespace ValviNix.Messages
{
    /// <summary>
    /// Reads the accounts named in Users; the caller must be an administrator.
    /// </summary>
    public class AdminMultiGetUsersRequest : TGenericRequest<MultiGetUsersResult>
    {
        public AdminMultiGetUsersRequest(string user, string token) : base("adminmultigetusers")
        {
            User = user;
            Token = token;
        }

        public string User { get; set; }

        public string Token { get; set; }

        public string[] Users { get; set; }
    }
}
