namespace ValviNix.Messages
{
    /// <summary>
    /// The data of the accounts asked for.
    /// </summary>
    public class MultiGetUsersResult : TGenericResult<GetUserResultType>
    {
        public UserData[] Users { get; set; }
    }
}
