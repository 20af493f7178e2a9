/*
 * Supplies a total count and a range of items starting at an index.
 */
using System.Collections.Generic;

namespace FrameWork
{
    public interface IItemsProvider<T>
    {
        int FetchCount();

        IList<T> FetchRange(int startIndex, int count);
    }
}
