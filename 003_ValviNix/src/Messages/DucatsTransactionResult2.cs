namespace ValviNix.Messages
{
    /// <summary>
    /// The reply to a ducats transaction step, with the payer's balance after it.
    /// </summary>
    public class DucatsTransactionResult2 : TGenericResult<DucatsTransactionResultType2>
    {
        public int ducat { get; set; }

        public int cent { get; set; }
    }
}
