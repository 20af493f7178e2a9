namespace ValviNix.Messages
{
    /// <summary>
    /// The reply to a login: the user name as the service spells it and the new token.
    /// </summary>
    public class LoginResult : TGenericResult<LoginResultType>
    {
        public string User { get; set; }

        public string Token { get; set; }
    }
}
