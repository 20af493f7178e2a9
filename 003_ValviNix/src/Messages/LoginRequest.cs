namespace ValviNix.Messages
{
    /// <summary>
    /// Signs in a user; the reply carries a new token.
    /// </summary>
    public class LoginRequest : TGenericRequest<LoginResult>
    {
        public LoginRequest(string user, string password) : base("login")
        {
            User = user;
            Password = password;
        }

        public string User { get; set; }

        public string Password { get; set; }
    }
}
