/*
 * Answers opening-book queries by sending a position to an HTTP chess database and turning the
 * reply buffer into a BookResult through ChessOnlineUtils.ReadBookResult. Each lookup copies the
 * position and then picks one of two requests. If a filter is present and set, it sends a QUERY_DB
 * search mask built from that filter. Otherwise it sends a REQ_STATISTICS request holding only the
 * board and side to move. The Begin/End pair runs the same preparation and parsing inside a
 * completion callback, storing any exception on a TAsyncResult for EndLookup to rethrow. Instances
 * built with a filter share that one filter object across lookups and overwrite its Position on
 * each filtered call.
 */
using ChessFrameWork;
using FrameWork;
using System;
using System.Linq;

namespace ChessFramework
{
    //
    // ChessBook for Internet accessed displays
    //
    public class ChessOnlineHTTPBook : IAsyncChessBook
    {
        public Uri Url { get; }
        /// <summary>
        /// Leaves m_fltr null, so books made by Create or BeginCreate always use the simple
        /// statistics request.
        /// </summary>
        private ChessOnlineHTTPBook(Uri _uriBase)
		{
            Url = _uriBase;
		}
        /// <summary>
        /// Keeps the caller's filter object itself; PrepareFiltered writes the looked-up position
        /// into it on every filtered call.
        /// </summary>
        internal ChessOnlineHTTPBook(Uri _uriBase, ChessDBFilter _fltr) : this(_uriBase)
        {
            m_fltr = _fltr;
        }
        public void Dispose()
        {
        }

        private readonly ChessDBFilter m_fltr;

        public BookResult Lookup(ChessPosition _pos) 
        {
            // Works on a new ChessPosition built from the caller's one; this copy becomes the
            // result's Position and the filter's Position.
            var posWork = new ChessPosition(_pos);
            DataBuffer bfOut;
            if (m_fltr != null && m_fltr.IsSet)
                bfOut = LookupFiltered(posWork);
            else
                bfOut = LookupSimple(posWork); 
            return HandleBookResult(posWork, bfOut);
        }

        private static BookResult HandleBookResult(ChessPosition _pos, DataBuffer _bfOut)
        {
            var res = new BookResult() { Position = _pos };
            ChessOnlineUtils.ReadBookResult(_bfOut, res);
            return res;
        }

        /// <summary>
        /// The callback passes the outer TAsyncResult to _cb, not the HTTP layer's _ar, so the
        /// caller must hand that object to EndLookup. An error from EndInvoke or from parsing is
        /// stored instead of thrown, and _cb runs either way.
        /// </summary>
        private IAsyncResult BeginLookupSimple(ChessPosition _pos, AsyncCallback _cb, object _ctx)
        {
            var bfIn = PrepareSimple(_pos);
            var ar = new TAsyncResult<BookResult>(null, _ctx);
            AsyncCallback cb = _ar =>
            {
                try
                {
                    var bfOut = ChessOnlineHTTPDatabase.EndInvoke(_ar);
                    ar.Result = HandleBookResult(_pos, bfOut);
                }
                catch (Exception exc)
                {
                    ar.Exception = exc;
                }
                _cb(ar);
            };
            ChessOnlineHTTPDatabase.BeginInvoke(Url, bfIn, ChessOnlineHTTPDatabase.DBServerUserMsgType.REQ_STATISTICS, cb, null);
            return ar;
        }

        private IAsyncResult BeginLookupFiltered(ChessPosition _pos, AsyncCallback _cb, object _ctx)
        {
            var bfIn = PrepareFiltered(_pos);
            var ar = new TAsyncResult<BookResult>(null, _ctx);
            AsyncCallback cb = _ar =>
            {
                // Errors are stored on the result; EndLookup rethrows them.
                try
                {
                    var bfOut = ChessOnlineHTTPDatabase.EndInvoke(_ar);
                    ar.Result = HandleBookResult(_pos, bfOut);
                }
                catch (Exception exc)
                {
                    ar.Exception = exc;
                }
                _cb(ar);
            };
            // Same flow as the simple path, except the request type is QUERY_DB and the buffer
            // holds the filter mask.
            ChessOnlineHTTPDatabase.BeginInvoke(Url, bfIn, ChessOnlineHTTPDatabase.DBServerUserMsgType.QUERY_DB, cb, null);
            return ar;
        }

        private DataBuffer LookupFiltered(ChessPosition _pos)
        {
            DataBuffer bfIn = PrepareFiltered(_pos);
            return ChessOnlineHTTPDatabase.Invoke(Url, bfIn, ChessOnlineHTTPDatabase.DBServerUserMsgType.QUERY_DB);
        }

        private DataBuffer PrepareFiltered(ChessPosition _pos)
        {
            // Mutates the shared filter before converting it, so the mask always describes the
            // position being looked up.
            m_fltr.Position = _pos;
            var search = ChessOnlineUtils.FilterToMask(m_fltr);
            // Marks the search mask from FilterToMask as statistics-only before writing it into
            // the request buffer.
            search.StatisticsOnly = true;
            var bfIn = new DataBuffer();
            search.WriteToDataBuffer(bfIn);
            return bfIn;
        }
        private DataBuffer LookupSimple(ChessPosition _pos)
        { 
            DataBuffer bfIn = PrepareSimple(_pos);
            return ChessOnlineHTTPDatabase.Invoke(Url, bfIn, ChessOnlineHTTPDatabase.DBServerUserMsgType.REQ_STATISTICS); 
        }

        private static DataBuffer PrepareSimple(ChessPosition _pos)
        {
            // Only the board and side to move go into the request; no other ChessPosition state is
            // passed to OnlinePosition.
            var bd = new OnlinePosition(_pos.Board, _pos.SideToMove);
            var bfIn = new DataBuffer();
            bd.WriteToDataBuffer(bfIn);
            return bfIn;
        }

        public void Close()
        { }

        /// <summary>
        /// Reports Mark, Statistics, Recommendation and Lookup as supported; every other capability
        /// returns false.
        /// </summary>
        public bool Can(BookCapabilty _cap)
        {
            switch(_cap)
            {
                case BookCapabilty.Mark:
                case BookCapabilty.Statistics:
                case BookCapabilty.Recommendation:
                case BookCapabilty.Lookup: return true;
                default: return false;
            }
        }

        public static IAsyncResult BeginCreate(AsyncCallback _cb, object _ctx)
        { 
            return BeginCreate(ChessOnlineHTTPDatabase.DEFAULT_URI, _cb, _ctx); 
        }
        /// <summary>
        /// Completes at once: the book is created and _cb is invoked on the calling thread before
        /// this method returns.
        /// </summary>
        public static IAsyncResult BeginCreate(Uri _uriBase, AsyncCallback _cb, object _ctx)
        { 
            var ar = new TAsyncResult<ChessOnlineHTTPBook>(Create(_uriBase), _ctx);
            _cb(ar);
            return ar;
        }

        /// <summary>
        /// The cast requires an IAsyncResult produced by BeginCreate.
        /// </summary>
        public static ChessOnlineHTTPBook EndCreate(IAsyncResult _ar)
        { 
            return ((TAsyncResult<ChessOnlineHTTPBook>)_ar).Result; 
        }

        public static ChessOnlineHTTPBook Create()
        { 
            return Create(ChessOnlineHTTPDatabase.DEFAULT_URI); 
        }

        public static ChessOnlineHTTPBook Create(Uri _uriBase)
        { 
            return new ChessOnlineHTTPBook(_uriBase); 
        }

        public IAsyncResult BeginLookup(ChessPosition _pos, AsyncCallback _cb, object _ctx = null)
        {
            ChessPosition posWork = new ChessPosition(_pos);
            if (m_fltr != null && m_fltr.IsSet)
                return BeginLookupFiltered(posWork, _cb, _ctx);
            else
                return BeginLookupSimple(posWork, _cb, _ctx);
        }

        /// <summary>
        /// Rethrows an error captured in the lookup callback; otherwise returns the parsed result.
        /// </summary>
        public BookResult EndLookup(IAsyncResult _ar)
        {
            var tar = (TAsyncResult<BookResult>)_ar;
            if (tar.Exception != null)
                throw tar.Exception;
            return tar.Result;
        }
    }
}
