/*
 * Generic async create, read, update and delete contract over TObject keyed by TKey; CreateAsync
 * yields a TKey.
 */
using ValviNix.Messages;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValviNix.Objects
{
    public interface IAsyncRepository<TObject,TKey>
    {
        Task<IEnumerable<TObject>> GetAllAsync();
        Task<TObject> GetAsync(TKey key);
        Task UpdateAsync(TKey key, TObject obj);
        Task<TKey> CreateAsync(TObject obj);
        Task DeleteAsync(TKey key);
        Task<TObject> PrepareNewAsync();
    }
}
