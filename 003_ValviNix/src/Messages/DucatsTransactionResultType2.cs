/*
 * Result codes for a transaction answer; values are implicit, so members count up from zero in
 * declaration order.
 */
namespace ValviNix.Messages
{
    public enum DucatsTransactionResultType2
    {
        TRANSACTIONANSWER_NONE,
        TRANSACTIONANSWER_SUCCEEDED,
        TRANSACTIONANSWER_UNKNOWN_TRANSACTIONID,
        TRANSACTIONANSWER_NOT_ENOUGH_CREDITS,
        TRANSACTIONANSWER_NO_SENDER,
        TRANSACTIONANSWER_NO_RECEIVER,
        TRANSACTIONANSWER_PAYMENT_REJECTED
    }
}
