/*
 * Position-addressed int subsets: count, indexer, deletion notice, a search, and an asynchronous
 * fetch.
 */
using System;
using System.Collections.Generic;

namespace FrameWork
{
    public interface IIndexSubset : IDisposable
    {
        int Count { get; }

        int this[int _inx] { get; }

        void OnDelete(IEnumerable<int> _enuInx);
    }
    public interface ISearchableIndexSubset
    {
        int Find(int _inx);
    }
    public interface IAsyncIndexSubset : IIndexSubset
    {
        /// <summary>
        /// Begin/End pattern: pass the IAsyncResult from BeginGetAt to EndGetAt to get the value.
        /// </summary>
        IAsyncResult    BeginGetAt(int inx, AsyncCallback _cb, object _ctx = null);

        int EndGetAt(IAsyncResult _ar);
    }
}
