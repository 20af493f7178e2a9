namespace ValviNix.Messages
{
    /// <summary>
    /// Reads an account with an administrator token.
    /// </summary>
    public class AdminGetUserRequest : TGenericRequest<GetUserResult>
    {
        public AdminGetUserRequest(string user, string adminToken) : base("admingetuser")
        {
            User = user;
            Token = adminToken;
        }

        public string User { get; set; }

        public string Token { get; set; }
    }
}
