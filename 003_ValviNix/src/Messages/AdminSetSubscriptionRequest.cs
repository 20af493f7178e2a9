/*
 * Request for the subscription result that the caller completes: the constructor fills only the
 * user and token, so the type, expiry, days and auto-renewal must be set before sending.
 */
using System;

namespace ValviNix.Messages
{
    /// <summary>
    /// Sets a user's subscription of Type, with an administrator token.
    /// </summary>
    public class AdminSetSubscriptionRequest : TGenericRequest<SubscriptionResult>
    {
        /// <summary>
        /// Passes the request name to the base type.
        /// </summary>
        public AdminSetSubscriptionRequest(string user, string adminToken) : base("adminsetsubscription")
        {
            User = user;
            Token = adminToken;
        }

        public string User { get; set; }

        public string Token { get; set; }

        public AccountSubscriptionType Type { get; set; }

        public DateTime Expiry { get; set; }

        public int Days { get; set; }

        public bool AutoRenewal { get; set; }
    }
}
