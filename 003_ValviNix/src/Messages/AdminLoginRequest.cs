namespace ValviNix.Messages
{
    /// <summary>
    /// Signs in an administrator with User and Password.
    /// </summary>
    public class AdminLoginRequest : TGenericRequest<LoginResult>
    {
        public AdminLoginRequest() : base("adminlogin")
        {
        }

        public string User { get; set; }

        public string Password { get; set; }
    }
}
