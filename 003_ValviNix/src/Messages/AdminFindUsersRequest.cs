namespace ValviNix.Messages
{
    /// <summary>
    /// Finds the accounts that hold an e-mail, with an administrator token.
    /// </summary>
    public class AdminFindUsersRequest : TGenericRequest<FindUsersResult>
    {
        public AdminFindUsersRequest(string email, string adminToken) : base("adminfindusers")
        {
            Email = email;
            Token = adminToken;
        }

        public string Email { get; set; }

        public string Token { get; set; }
    }
}
