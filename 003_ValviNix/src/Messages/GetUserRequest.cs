namespace ValviNix.Messages
{
    /// <summary>
    /// Reads an account by user name or e-mail; with a token, as that signed-in user.
    /// </summary>
    public class GetUserRequest : TGenericRequest<GetUserResult>
    {
        public GetUserRequest(string userOrEmail) : base("get")
        {
            User = userOrEmail;
        }

        public GetUserRequest(string user, string token) : base("get")
        {
            User = user;
            Token = token;
        }

        public string User { get; set; }

        public string Token { get; set; }
    }
}
