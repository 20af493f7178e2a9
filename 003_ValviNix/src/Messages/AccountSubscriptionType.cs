/*
 * Names the subscription tiers an account can have; inserting a member renumbers every later one.
 */
namespace ValviNix.Messages
{
    public enum AccountSubscriptionType
    {
        NONE, // -> 0
        FREE, // -> 1
        BASIC, // -> 2
        PREMIUM, // -> 3
        FF, // -> 4
        EXPERT, // -> 5
        MOBILE, // -> 6
        WEB, // -> 7
        MAX, // -> 8
        CBM, // -> 9
    }
}
