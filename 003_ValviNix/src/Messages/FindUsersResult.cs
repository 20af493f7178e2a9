namespace ValviNix.Messages
{
    /// <summary>
    /// The names of the accounts that hold the e-mail looked for.
    /// </summary>
    public class FindUsersResult : TGenericResult<GetUserResultType>
    {
        public string[] Users { get; set; }
    }
}
