namespace ValviNix.Messages
{
    public static class AccountSubscriptionTypeExtensions
    {
        /// <summary>
        /// True for the ordinary membership types FREE to EXPERT; NONE and the platform types MOBILE, WEB, MAX and CBM
        /// are not common.
        /// </summary>
        public static bool IsCommon(this AccountSubscriptionType _type)
        {
            return _type >= AccountSubscriptionType.FREE && _type <= AccountSubscriptionType.EXPERT;
        }
    }
}
