/*
 * Extends the async repository with a default item, set by key and fetched without one.
 */
using ValviNix.Messages;
using System.Threading.Tasks;

namespace ValviNix.Objects
{
    public interface IAsyncSelectableRepository<TObject, TKey> : IAsyncRepository<TObject, TKey> 
    {
        Task SetDefaultAsync(TKey id);
        Task<TObject> GetDefaultAsync();
    }
}
