using System;
using System.Runtime.Serialization;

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

        /// <summary>The service sends the expiry in UTC; callers compare it with the local DateTime.Today / Now.</summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext _ctx)
        {
            Expiry = Expiry.ToLocalTime();
        }
    }
}
