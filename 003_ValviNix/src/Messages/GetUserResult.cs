using System.Linq;

namespace ValviNix.Messages
{
    /// <summary>
    /// The data of one account; ValidSubscriptions holds only the subscriptions that have not expired.
    /// </summary>
    public class GetUserResult : TGenericResult<GetUserResultType>
    {
        public string User { get; set; }

        public string Email { get; set; }

        public string Lang { get; set; }

        public bool Admin { get; set; }

        public Subscription[] ValidSubscriptions { get; set; }

        /// <summary>True when a valid subscription is PREMIUM or higher; an empty result is not premium.</summary>
        public bool IsPremium()
        {
            return ValidSubscriptions != null && ValidSubscriptions.Any(_s => _s.Type >= AccountSubscriptionType.PREMIUM);
        }
    }
}
