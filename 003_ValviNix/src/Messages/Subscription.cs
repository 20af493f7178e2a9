using System;

namespace ValviNix.Messages
{
    /// <summary>
    /// One subscription of an account: its type, expiry, the days of its period and whether it renews itself.
    /// </summary>
    public class Subscription
    {
        public AccountSubscriptionType Type { get; set; }

        public DateTime Expiry { get; set; }

        public int Days { get; set; }

        public bool AutoRenewal { get; set; }
    }
}
