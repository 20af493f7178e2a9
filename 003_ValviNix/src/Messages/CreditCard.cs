namespace ValviNix.Messages
{
    /// <summary>
    /// A credit card of an account, by its ID, and whether it has been validated.
    /// </summary>
    public class CreditCard
    {
        public int ID { get; set; }

        public bool Validated { get; set; }
    }
}
