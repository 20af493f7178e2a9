/*
 * Empty type with no state; its constructor does nothing.
 */
using System.Collections.Concurrent;

namespace FrameWork
{
    public class Link
    {
        public Link()
        {
        }
    }

}
