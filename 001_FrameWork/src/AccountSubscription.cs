/*
 * Holds one subscription record: a type, an expiry date, a day count and flags. WriteToDataBuffer
 * puts these four fields in one sized section in that order, and ReadFromDataBuffer must read them
 * back in the same order. IsValid only tests that the type is not SUBSCRIPTION_NONE.
 */
namespace FrameWork
{
    public class AccountSubscription
    {
        public AccountSubscriptionType m_eType;
        public CBDate m_dateExpiry;
        public int m_nDays;
        public int m_nFlags;
        public AccountSubscription(AccountSubscriptionType eType = AccountSubscriptionType.SUBSCRIPTION_NONE)
        {
            m_eType = eType;
            m_nFlags = 0;
        }

        public bool IsValid()
        {
            return m_eType != AccountSubscriptionType.SUBSCRIPTION_NONE;
        }

        public void WriteToDataBuffer(DataBuffer rBuf)
        {
            rBuf.BeginSizedWrite();
            rBuf.WriteInt((int)m_eType);
            rBuf.WriteCBDate(m_dateExpiry);
            rBuf.WriteInt(m_nDays);
            rBuf.WriteInt(m_nFlags);
            rBuf.EndSizedWrite();
        }

        public bool ReadFromDataBuffer(DataBuffer rBuf)
        {
            // The sized section lets EndSizedRead skip any bytes that follow the four fields. The
            // method returns true whatever was read.
            rBuf.BeginSizedRead();
            m_eType = (AccountSubscriptionType)rBuf.ReadInt();
            m_dateExpiry = rBuf.ReadCBDate();
            m_nDays = rBuf.ReadInt();
            m_nFlags = rBuf.ReadInt();
            rBuf.EndSizedRead();
            return true;
        }

        public override string ToString()
        {
            return m_dateExpiry.ToString() + ": " + m_eType.ToString();
        }
    }
}
