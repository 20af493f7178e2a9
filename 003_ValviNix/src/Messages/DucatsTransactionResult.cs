namespace ValviNix.Messages
{
    /// <summary>
    /// The reply to an admin ducats credit.
    /// </summary>
    public class DucatsTransactionResult : TGenericResult<DucatsTransactionResultType>
    {
    }
}
