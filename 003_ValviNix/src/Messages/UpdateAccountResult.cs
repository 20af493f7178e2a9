namespace ValviNix.Messages
{
    /// <summary>
    /// The reply to a change of account data.
    /// </summary>
    public class UpdateAccountResult : TGenericResult<UpdateAccountResultType>
    {
    }
}
