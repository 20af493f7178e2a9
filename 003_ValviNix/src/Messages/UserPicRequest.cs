namespace ValviNix.Messages
{
    /// <summary>
    /// The address of a user's avatar; it is not sent, ValviNixClientInst.GetUri renders it as a URL.
    /// </summary>
    public class UserPicRequest : IGenericRequest
    {
        public UserPicRequest(string user)
        {
            User = user;
        }

        public string Debug { get; set; }

        public string Cmd { get; } = "userpic";

        public string App { get; } = TGenericRequest<IGenericResult>.DefaultApp;

        public string User { get; set; }
    }
}
