/*
 * Hands out address and credit card repositories, each obtained for a given ValviNixTicket.
 */
using ValviNix.Messages;

namespace ValviNix.Objects
{
    public interface IRepoManager
    {
        public IAsyncAddressRepository GetAddressRepository(ValviNixTicket ticket);
        public IAsyncCreditCardRepository GetCreditCardRepository(ValviNixTicket ticket);
    }
}
