namespace ValviNix.Messages
{
    /// <summary>
    /// The credit cards of an account after a change.
    /// </summary>
    public class CreditCardsResult : TGenericResult<ResultTypeCode>
    {
        public CreditCard[] CreditCards { get; set; }
    }
}
