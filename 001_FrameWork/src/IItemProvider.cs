/*
 * Indexed item access: a single item, a range starting at an index, and the total count.
 */
using System.Collections.Generic;

namespace FrameWork
{
    public interface IItemProvider<T>
    {
        T GetItem(int _inx);

        IList<T>    GetItemsRange(int _inx, int _cnt);

        int         Count { get; }
    }
}
