/*
 * Credit card repository keyed by int, adding a per-card validation flag and a nullable default
 * validated lookup.
 */
using ValviNix.Messages;
using System.Threading.Tasks;

namespace ValviNix.Objects
{
    public interface IAsyncCreditCardRepository : IAsyncSelectableRepository<CreditCard, int> 
    {
        Task SetValidateAsync(int _idCc, bool _bOk);
        Task<CreditCard?> GetDefaultValidatedAsync();
    }
}
