namespace ValviNix.Messages
{
    /// <summary>
    /// Writes the data of a signed-in user's account, copied from a GetUserResult.
    /// </summary>
    public class SetUserRequest : TGenericRequest<UpdateAccountResult>
    {
        public SetUserRequest(string token, GetUserResult user) : base("setuser")
        {
            Token = token;
            User = user.User;
            Email = user.Email;
            Lang = user.Lang;
        }

        public string Token { get; set; }

        public string User { get; set; }

        public string Email { get; set; }

        public string Lang { get; set; }
    }
}
