/*
 * A TGenericResult specialised to VerifyResultType, with only a parameterless constructor.
 */
namespace ValviNix.Messages
{
    public class VerifyResult : TGenericResult<VerifyResultType>
    {
        public VerifyResult() : base() { }
    }
}
