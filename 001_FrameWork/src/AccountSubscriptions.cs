/*
 * A list of subscriptions filled from a buffer that holds a 4-byte count followed by that many
 * sized records. GetHighestType picks the largest enum value among entries whose expiry is today
 * or later.
 */
namespace FrameWork
{
    public class AccountSubscriptions : VectorTemplate<AccountSubscription>
    {
        public AccountSubscriptions() : base()
        {
        }

        public AccountSubscriptionType GetHighestType()
        {
            AccountSubscriptionType eType = AccountSubscriptionType.SUBSCRIPTION_NONE;
            for (int i = 0; i < Count; i++)
            {
                if (Get(i).m_eType > eType && Get(i).m_dateExpiry >= CBDate.Today())
                    eType = Get(i).m_eType;
            }
            return eType;
        }
        public void ReadFromDataBuffer(DataBuffer aBuf)
        {
            // Entries are appended to what the list already holds. A count of zero or less adds
            // nothing.
            int n = aBuf.ReadInt();
            for (int i = 0; i < n; i++)
            {
                AccountSubscription tmp = new AccountSubscription(AccountSubscriptionType.SUBSCRIPTION_NONE);
                tmp.ReadFromDataBuffer(aBuf);
                this.Add(tmp);
            }
        }
    }
}
