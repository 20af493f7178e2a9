/*
 * Names card brands, with Unknown first so the enum's default value is Unknown.
 */
namespace ValviNix.Messages
{
    public enum CCBrand
    {
        Unknown,
        Master,
        VISA,
        AmericanExpress,
        DinersClub,
        Discover,
        JCB,
        SaferPayTestCard
    }
}
