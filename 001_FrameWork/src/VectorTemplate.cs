using System.Collections.Generic;

namespace FrameWork
{
    /// <summary>
    /// A list with the indexed getter of the framework's vectors.
    /// </summary>
    public class VectorTemplate<T> : List<T>
    {
        public T Get(int i)
        {
            return this[i];
        }
    }
}
