/*
 * Connects to a remote chess game database over HTTP and offers blocking and Begin/End calls for
 * games, headers, keyword autocomplete, position search and opening books. Every exchange runs
 * through Invoke. PrepareRequest puts the command number in the query string and a random token in
 * a header, and derives the payload key from that token. SendRequestBuffer either encrypts and
 * POSTs a DataBuffer or switches to GET, and HandleResult decrypts the reply with the same key
 * into a DataBuffer. Item and search replies are parsed by ChessOnlineUtils, whose store callbacks
 * fill a per-instance cache that the Sync loaders read. Instances come only from Create or
 * BeginCreate, which first fetch user info from the server.
 */
using FrameWork;
using Framework;
using Framework.Support;
using Framework.Utilities;
using ChessFrameWork;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Framework.Extentions;
using System.Net;
using System.Net.Http;

namespace ChessFramework
{
    // note : this is still a more or less synchronous client
    public class ChessOnlineHTTPDatabase : IAsyncChessDatabase
    {
        /// <summary>
        /// Every game or header reply, including the games bundled with search results, is written
        /// here through StoreGame and StoreHeader. LoadGameSync and LoadHeaderSync read only from
        /// this cache and never go to the network, so they see only items that earlier requests
        /// stored.
        /// </summary>
        private ChessItemCache m_cache = new ChessItemCache();

        /// <summary>
        /// Base address used by the parameterless Create and BeginCreate overloads.
        /// </summary>
        internal static readonly Uri DEFAULT_URI = new Uri("http://chessdb.example/rpc.db");
        /// <summary>
        /// String form of DEFAULT_URI. It must stay declared after DEFAULT_URI, because static
        /// field initializers run in textual order and it would otherwise read a null Uri.
        /// </summary>
        public static readonly string PATH = DEFAULT_URI.ToString();

        /// <summary>
        /// Milliseconds. PrepareRequest applies this value to both Timeout and ReadWriteTimeout.
        /// </summary>
        const int DEFAULT_TIMEOUT = 15000; // 15 sec
        /// <summary>
        /// Applied to the request's ServicePoint, which HttpWebRequest shares across requests to
        /// the same host, so it limits concurrent connections to that server.
        /// </summary>
        const int DEFAULT_CONNECTION_LIMIT = 4;
        const int MAX_IDLE_TIME = 60000; // 60 sec

        private ChessOnlineHTTPDatabase()
        {
        }

        /// <summary>
        /// Only HandleInfoResult calls this constructor. Count comes from the server's user-info
        /// reply, and Url is the base for every later request made by this instance.
        /// </summary>
        private ChessOnlineHTTPDatabase(Uri uri, int cnt)
        {
            Count = cnt;
            Url = uri;
        }

        public void Dispose()
        {
            
        }

        #region System class interaction

        /// <summary>
        /// Wraps the blocking Invoke in AsyncImpl.BeginAsyncInvoke, so the same prepare, send and
        /// decrypt steps run. The callback retrieves the decrypted reply buffer with EndInvoke, and
        /// any exception from the exchange surfaces there.
        /// </summary>
        internal static IAsyncResult BeginInvoke(
            Uri uriBase, DataBuffer bfIn,
            DBServerUserMsgType cmd,
            AsyncCallback _cb, object _ctx)
        {
            return AsyncImpl.BeginAsyncInvoke<DataBuffer>(() =>
            {
                return Invoke(uriBase, bfIn, cmd);
            }, _cb, _ctx);
        }

        internal static DataBuffer EndInvoke(IAsyncResult _ar)
        {
            return AsyncImpl.EndAsyncInvoke<DataBuffer>(_ar);
        }

        /// <summary>
        /// The order of steps matters. PrepareRequest produces the key, SendRequestBuffer must set
        /// the method and write the body before GetResponse, and the same key then decrypts the
        /// reply. A non-success HTTP status or a timeout makes GetResponse throw a WebException,
        /// which propagates to the caller.
        /// </summary>
        internal static DataBuffer Invoke(Uri uriBase,
            DataBuffer bfIn,
            DBServerUserMsgType cmd)
        {
            string pass;
            HttpWebRequest req = PrepareRequest(out pass, uriBase, bfIn, cmd);
            SendRequestBuffer(req, bfIn, pass);

            var response = req.GetResponse();
            // Disposing the response releases the connection so that keep-alive can reuse it.
            using (HttpWebResponse resp = (HttpWebResponse)response)
            {
                return HandleResult(resp, pass);
            }            
        }

        /// <summary>
        /// A fresh random 16-character token is generated for every request. Only the token
        /// travels, in the custom header, while the encryption key is the token wrapped in fixed
        /// text on both sides. For example, cmd REQ_GAMES is enum value 2 and yields the query
        /// "cmd=2".
        /// </summary>
        private static HttpWebRequest PrepareRequest(
            out string pass, Uri uriBase, DataBuffer bfIn, DBServerUserMsgType cmd)
        {
            string strPrefix = Utilities.RndUtil.GetRandomString(16, true);
            // simpliest protection against anonymous queries 
            pass = "<PASS_PREFIX>" + strPrefix + "<PASS_SUFFIX>";

            var uri = new UriBuilder(uriBase);
            // Setting UriBuilder.Query replaces any query string already present on uriBase rather
            // than appending to it.
            uri.Query = $"cmd={((int)cmd)}";

            HttpWebRequest req = (HttpWebRequest)WebRequest.CreateHttp(uri.Uri);

            // Without this, a POST would first wait for a 100-Continue reply before sending its
            // encrypted body.
            req.ServicePoint.Expect100Continue = false;
            req.ServicePoint.ConnectionLimit = DEFAULT_CONNECTION_LIMIT;

            // Carries the random token, from which the reply key is also derived, so the header
            // and the key must come from the same strPrefix.
            req.Headers.Add("tranquilium", strPrefix);
            
            req.KeepAlive = true;
            // Timeout bounds GetResponse and GetRequestStream, and ReadWriteTimeout bounds reads
            // and writes on the streams, so a stalled server fails after about 15 seconds.
            req.Timeout = DEFAULT_TIMEOUT;
            req.ReadWriteTimeout = DEFAULT_TIMEOUT;

            return req;
        }

        /// <summary>
        /// A null buffer means the command has no arguments, as with the user-info request in
        /// Create, and the request becomes a bodyless GET. The method must be set before
        /// GetRequestStream is called, since HttpWebRequest fixes it once the stream is obtained.
        /// </summary>
        private static void SendRequestBuffer(HttpWebRequest req, DataBuffer bfIn, string pass)
        {
            if (bfIn != null)
            {
                req.Method = "POST";
                // Only the logical contents of the buffer are encrypted, with the per-request key
                // from PrepareRequest.
                var data = bfIn.GetLogicalArray();

                // now encrypt payload
                var arrCoded = Framework.Utilities.CBDES.Encrypt(data, pass);
               
                req.GetRequestStream().Write(arrCoded, 0, arrCoded.Length);
            }
            else
            {
                req.Method = "GET";
            }
        }

        private static void EndSendRequestBuffer(IAsyncResult _ar)
        {
            var ar = _ar as TAsyncResult<bool>;

            if (ar.Exception != null)
            {
                throw ar.Exception;
            }
        }

        private static void BeginSendRequestBuffer(
            HttpWebRequest req, 
            DataBuffer bfIn,
            string pass,
            AsyncCallback _cb,
            object _ctx = null)
        {
            var ar = new TAsyncResult<bool>(false, _ctx, null);

            if (bfIn != null)
            {
                req.Method = "POST";
                var data = bfIn.GetLogicalArray();

                // now encrypt payload
                var arrCoded = Framework.Utilities.CBDES.Encrypt(data, pass);

                req.BeginGetRequestStream(
                    (_ar)=>
                    {
                        try
                        {
                            var stm = req.EndGetRequestStream(_ar);

                            AsyncCallback cb = (_ar2) =>
                              {
                                  try
                                  {
                                      stm.EndWrite(_ar2);
                                  }
                                  catch (Exception ex)
                                  {
                                      ar.Exception = ex;
                                  }

                                  _cb(ar);
                              };
                            stm.BeginWrite(arrCoded, 0, arrCoded.Length, cb, null);
                        }
                        catch (Exception ex)
                        {
                            ar.Exception = ex;
                            _cb(ar);
                        }
                    }, 
                    null);
            }
            else
            {
                req.Method = "GET";
                ar.Result = true;
                _cb(ar);
            }
        }

        /// <summary>
        /// The whole response body is buffered in memory before decryption, so the decryptor sees
        /// the complete ciphertext. The result is wrapped in a DataBuffer of exactly the decrypted
        /// length and rewound. Callers read from it directly with ReadInt, ReadIndexes or
        /// ReadAndStoreItems without rewinding again.
        /// </summary>
        private static DataBuffer HandleResult(HttpWebResponse resp, string pass)
        {
            var ms = new MemoryStream();
            resp.GetResponseStream().CopyTo(ms);
            var data = Framework.Utilities.CBDES.Decrypt(ms.ToArray(), pass);
            var bfOut = new DataBuffer(data, data.Length);
            bfOut.Rewind();

            return bfOut;
        }

        #endregion

        #region IChessDatabase Implementation

        public DBFormat Format => DBFormat.DBF_ONLINE;
        /// <summary>
        /// Reflects the address this instance was created with, which can differ from the static
        /// PATH.
        /// </summary>
        public string Path => Url.ToString();
        public string Name => ChessFrameworkMonoLib.OnlineDatabase.Resources.ChessOnlineRes.DATABASE_NAME;
        public DBType ContentType => DBType.DBT_ONLINE_DB;

        /// <summary>
        /// Sends a one-element id list. FirstOrDefault returns null when the reply contains no
        /// items, so callers must handle a null game.
        /// </summary>
        public CBGame LoadGame(int _inx)
        {
            var enumerable = RequestItems<CBGame>(
                        new int[] { _inx },
                        DBServerUserMsgType.REQ_GAMES,
                        ChessOnlineUtils.ReadCBGame,
                        StoreGame);

            var game = enumerable.FirstOrDefault();
            return game;
        }

        /// <summary>
        /// The request buffer is built synchronously, and the returned result object is handed back
        /// before the server answers. The caller's context lives on ar, while BeginInvoke gets
        /// null. Read errors and network errors both land in ar.Exception, and _cb is invoked
        /// exactly once in either case, so it must not be null.
        /// </summary>
        private IAsyncResult BeginRequestItems<TItem>(
            IEnumerable<int> ids,
            DBServerUserMsgType cmd,
            Action<TItem, DataBuffer> _rdr, Action<int, TItem> _store,
            AsyncCallback _cb, object ctx) where TItem : new()
        {
            var bfOut = PrepareRequest<TItem>(ids);

            var ar = new TAsyncResult<IEnumerable<TItem>>(
                null, ctx, null);

            AsyncCallback _cb2 = (_ar) =>
              {
                  try
                  {
                      var bfIn = EndInvoke(_ar);
                      ar.Result = ChessOnlineUtils.ReadAndStoreItems<TItem>(bfIn, _rdr, _store);
                  }
                  catch (Exception ex)
                  {
                      ar.Exception = ex;
                  }
                  _cb(ar);
              };

            BeginInvoke(Url, bfOut, cmd, _cb2, null);

            return ar;
        }

        /// <summary>
        /// Takes the object returned by BeginRequestItems with the same TItem. A failure captured
        /// during the exchange is rethrown here rather than in the callback.
        /// </summary>
        private IEnumerable<TItem> EndRequestItems<TItem>(IAsyncResult _ar) 
        {
            var ar = _ar as TAsyncResult<IEnumerable<TItem>>;
            
            if (ar.Exception != null)
            {
                throw ar.Exception;
            }

            return ar.Result;
        }

        /// <summary>
        /// Blocking counterpart of BeginRequestItems. It uses the same request layout, and the same
        /// ReadAndStoreItems call fills the cache.
        /// </summary>
        private IEnumerable<TItem> RequestItems<TItem>(
            IEnumerable<int> ids,
            DBServerUserMsgType cmd,
            Action<TItem, DataBuffer> _rdr, Action<int, TItem> _store) where TItem : new()
        {
            var bfOut = PrepareRequest<TItem>(ids);


            var bfIn = Invoke(Url, bfOut, cmd);

            return ChessOnlineUtils.ReadAndStoreItems<TItem>(bfIn, _rdr, _store);
        }

        /// <summary>
        /// Wire layout: an int count followed by one int per index, each mapped through
        /// ChessOnlineUtils.InxToId. For example, Range(10, 3) writes 3, then InxToId(10),
        /// InxToId(11) and InxToId(12). The sequence is enumerated twice, once by Count and once by
        /// Select, so a lazily computed source is evaluated twice.
        /// </summary>
        private static DataBuffer PrepareRequest<TItem>(IEnumerable<int> ids) where TItem : new()
        {
            var bfOut = new DataBuffer();
            bfOut.WriteInt(ids.Count());
            foreach (var id in ids.Select(ChessOnlineUtils.InxToId))
            {
                bfOut.WriteInt(id);
            }
            return bfOut;
        }

        public CHeader LoadHeader(int _inx)
        {
            var enumerable = RequestItems<CHeader>(
                        new int[] { _inx },
                        DBServerUserMsgType.REQ_HEADERS,
                        ChessOnlineUtils.ReadHeader,
                        StoreHeader);

            var header = enumerable.FirstOrDefault();
            return header;
        }

        /// <summary>
        /// Enumerable.Range throws ArgumentOutOfRangeException for a negative _cnt. A zero _cnt
        /// still sends a request with count 0.
        /// </summary>
        public CBGame[] LoadGamesRange(int _inxStart, int _cnt)
        {
            var enumerable = RequestItems<CBGame>(
                        Enumerable.Range(_inxStart, _cnt),
                        DBServerUserMsgType.REQ_GAMES,
                        ChessOnlineUtils.ReadCBGame,
                        StoreGame);

            return enumerable.ToArray();
        }

        public CHeader[] LoadHeadersRange(int _inxStart, int _cnt)
        {
            var enumerable = RequestItems<CHeader>(
                        Enumerable.Range(_inxStart, _cnt),
                        DBServerUserMsgType.REQ_HEADERS,
                        ChessOnlineUtils.ReadHeader,
                        StoreHeader);

            return enumerable.ToArray();
        }

        public CBGame[] LoadGames(IEnumerable<int> _enuInx)
        {
            var enumerable = RequestItems<CBGame>(
                        _enuInx,
                        DBServerUserMsgType.REQ_GAMES,
                        ChessOnlineUtils.ReadCBGame,
                        StoreGame);

            return enumerable.ToArray();
        }

        public CHeader[] LoadHeaders(IEnumerable<int> _enuInx)
        {
            var enumerable = RequestItems<CHeader>(
                        _enuInx,
                        DBServerUserMsgType.REQ_HEADERS,
                        ChessOnlineUtils.ReadHeader,
                        StoreHeader);

            return enumerable.ToArray();
        }

        #endregion
        #region IOnlineUserDatabase

        public Uri Url { get; }

        /// <summary>
        /// Set from the first int of the user-info reply at creation. The value is fixed for the
        /// instance's lifetime.
        /// </summary>
        public int Count { get; }

        public static ChessOnlineHTTPDatabase Create()
        {
            return Create(DEFAULT_URI);
        }

        /// <summary>
        /// Makes a blocking GET with REQ_USER_INFO (cmd=8) and no body. Network or decryption
        /// failures propagate, and no instance is returned.
        /// </summary>
        public static ChessOnlineHTTPDatabase Create(Uri uriBase)
        {
            var bfIn = Invoke(uriBase, null, DBServerUserMsgType.REQ_USER_INFO);
            return HandleInfoResult(uriBase, bfIn);
        }

        /// <summary>
        /// Reads only the leading int of the reply. Anything after it is ignored.
        /// </summary>
        private static ChessOnlineHTTPDatabase HandleInfoResult(Uri uriBase, DataBuffer bf)
        {
            int nOthId = bf.ReadInt();
            
            return new ChessOnlineHTTPDatabase(uriBase, nOthId);
        }

        public static IAsyncResult BeginCreate(AsyncCallback _cb, object _ctx)
        {
            return BeginCreate(DEFAULT_URI, _cb, _ctx);
        }

        /// <summary>
        /// Same exchange as Create(uriBase), run through BeginInvoke. The resulting instance, or
        /// the exception, is stored on ar before _cb runs.
        /// </summary>
        public static IAsyncResult BeginCreate(Uri uriBase, AsyncCallback _cb, object _ctx)
        {
            var ar = new TAsyncResult<ChessOnlineHTTPDatabase>(
                null, _ctx, null);

            AsyncCallback _cb2 = (_ar) =>
            {
                try
                {
                    var bfIn = EndInvoke(_ar);
                    ar.Result = HandleInfoResult(uriBase, bfIn);
                }
                catch (Exception ex)
                {
                    ar.Exception = ex;
                }
                _cb(ar);
            };

            BeginInvoke(uriBase, null, DBServerUserMsgType.REQ_USER_INFO, _cb2, null);

            return ar;
        }

        /// <summary>
        /// Rethrows a failure captured during the user-info exchange. Otherwise it returns the
        /// instance built by HandleInfoResult.
        /// </summary>
        public static ChessOnlineHTTPDatabase EndCreate(IAsyncResult _ar)
        {
            var ar = _ar as TAsyncResult<ChessOnlineHTTPDatabase>;
            
            if (ar.Exception != null)
            {
                throw ar.Exception;
            }

            return ar.Result;
        }

        public bool ReadOnly => true;

        public void Close()
        {
            
        }
     
        public bool StableIds => true;

        /// <summary>
        /// Passes a clone of the filter, whereas BeginCreateBook hands over the caller's own
        /// instance.
        /// </summary>
        public IChessBook CreateBook(ChessDBFilter _filter)
        {
            return new ChessOnlineHTTPBook(Url, _filter.Clone());
        }
        #endregion

        #region Auto complete support

        /// <summary>
        /// Sends the prefix as an AutoCompleteRequest with the ANY flag and REQUEST_AUTOCOMPLETE
        /// (cmd=14), and returns the list decoded from the reply.
        /// </summary>
        public IEnumerable<string> GetKeywords(string _strPrefix, int _cntLimit)
        {
            DataBuffer bfOut = PrepareKeywordsRequest(_strPrefix);


            var bfIn = Invoke(Url, bfOut, DBServerUserMsgType.REQUEST_AUTOCOMPLETE);

            return HandleKeywordsResult(bfIn);
        }

        private static IEnumerable<string> HandleKeywordsResult(DataBuffer bfOut)
        {
            var acrs = new AutoCompleteResponse();
            acrs.ReadFromDataBuffer(bfOut);

            return acrs.Result;
        }

        private static DataBuffer PrepareKeywordsRequest(string _strPrefix)
        {
            var bfOut = new DataBuffer();

            // The request carries the ANY flag, the prefix and a literal 0 as its third argument.
            var acrq = new AutoCompleteRequest(AutoCompleteRequest.Flags.ANY, _strPrefix, 0);
            acrq.WriteToDataBuffer(bfOut);
            return bfOut;
        }

        /// <summary>
        /// Same request as GetKeywords, run asynchronously. The decoded keyword list or the
        /// exception is stored on ar before _cb runs.
        /// </summary>
        public IAsyncResult BeginGetAllKeywords(string _strPrefix, int _cntLimit, AsyncCallback _cb, object _ctx)
        {
            DataBuffer bfOut = PrepareKeywordsRequest(_strPrefix);


            var ar = new TAsyncResult<IEnumerable<string>>(
                null, _ctx, null);
            
            AsyncCallback _cb2 = (_ar) =>
              {
                  try
                  {
                      var bfIn = EndInvoke(_ar);
                      ar.Result = HandleKeywordsResult(bfIn);
                  }
                  catch (Exception ex)
                  {
                      ar.Exception = ex;
                  }
                  _cb(ar);
              };


            BeginInvoke(Url, bfOut, DBServerUserMsgType.REQUEST_AUTOCOMPLETE, _cb2, null);

            return ar;
        }

        public IEnumerable<string> EndGetAllKeywords(IAsyncResult _ar)
        {
            var ar = _ar as TAsyncResult<IEnumerable<string>>;

            if (ar.Exception != null)
            {
                throw ar.Exception;
            }

            return ar.Result;
        }

        #endregion

        #region IAsyncGameDatabase Implementation

        public int MinimalLength { get; }

        /// <summary>
        /// These Begin/End pairs reuse BeginRequestItems and EndRequestItems, choosing REQ_GAMES or
        /// REQ_HEADERS and the matching reader and cache store. Single-item End methods return null
        /// when the reply is empty.
        /// </summary>
        public IAsyncResult BeginLoadGame(int _inx, AsyncCallback _cb, object _objCtx = null)
        {
            return BeginRequestItems<CBGame>(
                       new int[] { _inx },
                       DBServerUserMsgType.REQ_GAMES,
                       ChessOnlineUtils.ReadCBGame,
                       StoreGame,
                       _cb, _objCtx);
        }

        public CBGame EndLoadGame(IAsyncResult _res)
        {
            var enumerable = EndRequestItems<CBGame>(_res);
            var game = enumerable.FirstOrDefault();
            return game;
        }

        public IAsyncResult BeginLoadHeader(int _inx, AsyncCallback _cb, object _objCtx = null)
        {
            return BeginRequestItems<CHeader>(
                       new int[] { _inx },
                       DBServerUserMsgType.REQ_HEADERS,
                       ChessOnlineUtils.ReadHeader,
                       StoreHeader,
                       _cb, _objCtx);
        }

        public CHeader EndLoadHeader(IAsyncResult _res)
        {
            var enumerable = EndRequestItems<CHeader>(_res);
            var header = enumerable.FirstOrDefault();
            return header;
        }

        public IAsyncResult BeginLoadGamesRange(int _inxStart, int _cnt, AsyncCallback _cb, object _objCtx = null)
        {
            return BeginRequestItems<CBGame>(
                       Enumerable.Range(_inxStart, _cnt),
                       DBServerUserMsgType.REQ_GAMES,
                       ChessOnlineUtils.ReadCBGame,
                       StoreGame,
                       _cb, _objCtx);
        }

        public CBGame[] EndLoadGamesRange(IAsyncResult _res)
        {
            var enumerable = EndRequestItems<CBGame>(_res);

            return enumerable.ToArray();
        }

        public IAsyncResult BeginLoadHeadersRange(int _inxStart, int _cnt, AsyncCallback _cb, object _objCtx = null)
        {
            return BeginRequestItems<CHeader>(
                       Enumerable.Range(_inxStart, _cnt),
                       DBServerUserMsgType.REQ_HEADERS,
                       ChessOnlineUtils.ReadHeader,
                       StoreHeader,
                       _cb, _objCtx);
        }

        public CHeader[] EndLoadHeadersRange(IAsyncResult _res)
        {
            var enumerable = EndRequestItems<CHeader>(_res);

            return enumerable.ToArray();
        }

        public IAsyncResult BeginLoadGames(IEnumerable<int> _enuInx, AsyncCallback _cb, object _objCtx = null)
        {
            return BeginRequestItems<CBGame>(
                       _enuInx,
                       DBServerUserMsgType.REQ_GAMES,
                       ChessOnlineUtils.ReadCBGame,
                       StoreGame,
                       _cb, _objCtx);
        }

        public CBGame[] EndLoadGames(IAsyncResult _res)
        {
            var enumerable = EndRequestItems<CBGame>(_res);

            return enumerable.ToArray();
        }

        public IAsyncResult BeginLoadHeaders(IEnumerable<int> _enuInx, AsyncCallback _cb, object _objCtx = null)
        {
            return BeginRequestItems<CHeader>(
                       _enuInx,
                       DBServerUserMsgType.REQ_HEADERS,
                       ChessOnlineUtils.ReadHeader,
                       StoreHeader,
                       _cb, _objCtx);
        }

        public CHeader[] EndLoadHeaders(IAsyncResult _res)
        {
            var enumerable = EndRequestItems<CHeader>(_res);

            return enumerable.ToArray();
        }

        /// <summary>
        /// Does not contact the server. It returns whatever the cache holds for this index, which
        /// was filled by an earlier load or search.
        /// </summary>
        public CHeader LoadHeaderSync(int _inx)
        {
            return ProbeHeader(_inx);
        }

        public CBGame LoadGameSync(int _inx)
        {
            return ProbeGame(_inx);
        }
        #endregion

        #region Search support

        /// <summary>
        /// The filter is serialized before the request starts, and the reply is parsed by
        /// HandleSearchResults in the callback, which also caches the games the reply carries.
        /// </summary>
        public IAsyncResult BeginSearch(
            ChessDBFilter _fltr, IIndexSubset _setInx, 
            AsyncCallback _cb, object _ctx)
        {
            DataBuffer bfOut = FilterToBuffer(_fltr);

            var ar = new TAsyncResult<IIndexSubset>(
               null, _ctx, null);

            AsyncCallback _cb2 = (_ar) =>
            {
                try
                {
                    var bfIn = EndInvoke(_ar);
                    ar.Result = HandleSearchResults(bfIn);
                }
                catch (Exception ex)
                {
                    ar.Exception = ex;
                }
                _cb(ar);
            };

            BeginInvoke(Url, bfOut, DBServerUserMsgType.QUERY_DB, _cb2, null);

            return ar;
        }

        public IIndexSubset EndSearch(IAsyncResult _ar)
        {
            var ar = _ar as TAsyncResult<IIndexSubset>;

            if (ar.Exception != null)
            {
                throw ar.Exception;
            }

            return ar.Result;
        }

        /// <summary>
        /// Blocking search. It sends the serialized filter with QUERY_DB (cmd=0) and builds the
        /// index subset from the reply.
        /// </summary>
        public IIndexSubset Search(ChessDBFilter _fltr, IIndexSubset _setSuperHint)
        {
            DataBuffer bfOut = FilterToBuffer(_fltr);

            var bfIn = Invoke(Url, bfOut, DBServerUserMsgType.QUERY_DB);

            return HandleSearchResults(bfIn);
        }

        /// <summary>
        /// The reply holds the matching indices followed by game records, read in that order from
        /// one buffer, so the indices must be read first. ToArray forces the game sequence to be
        /// fully enumerated, so each game reaches StoreGame even though the array is discarded.
        /// ArrayIndexSubset is told the indices are already ordered, so it depends on the reply
        /// listing them in order.
        /// </summary>
        private IIndexSubset HandleSearchResults(DataBuffer bfOut)
        {
            int[] indices = ChessOnlineUtils.ReadIndexes(bfOut);

            var items = ChessOnlineUtils.ReadAndStoreItems<CBGame>(bfOut, ChessOnlineUtils.ReadCBGame, StoreGame);// games
            items.ToArray();  

            return new ArrayIndexSubset(
                        indices,
                        assumeOrdered: true);
        }

        private static DataBuffer FilterToBuffer(ChessDBFilter _fltr)
        {
            // A null or unset filter is replaced by one whose Position is a freshly constructed
            // ChessPosition, so the server still receives a position query rather than an empty
            // mask.
            if (_fltr == null || !_fltr.IsSet)
            {
                _fltr = new ChessDBFilter()
                {
                    Position = new ChessPosition()
                };
            }

            var oqfltr = ChessOnlineUtils.FilterToMask(_fltr);
            var bfOut = new DataBuffer();
            oqfltr.WriteToDataBuffer(bfOut);
            return bfOut;
        }
        #endregion

        #region IVolatileChessDatabase Implementation

        /// <summary>
        /// Completes synchronously. The book is built locally without a network call, and _cb runs
        /// on the caller's thread before this method returns.
        /// </summary>
        public IAsyncResult BeginCreateBook(ChessDBFilter _filter, AsyncCallback _cb, object _ctx)
        {
            var book = new ChessOnlineHTTPBook(Url, _filter);
            var ar = new TAsyncResult<IChessBook>(book, _ctx, null);
            _cb(ar);
            return ar;
        }

        public IChessBook EndCreateBook(IAsyncResult _ar)
        {
            var ar = _ar as TAsyncResult<IChessBook>;
            return ar.Result;
        }
        #endregion

        #region Caching

        /// <summary>
        /// The cache is keyed by the caller-side index, the same value passed to the load methods,
        /// not by the id sent on the wire.
        /// </summary>
        private void StoreHeader(int _inx, CHeader _hdr)
        {
            m_cache.StoreHeader(_inx, _hdr);
        }

        private void StoreGame(int _inx, CBGame _gm)
        {
            m_cache.StoreGame(_inx, _gm);
        }

        private CHeader ProbeHeader(int _inx)
        {
            return m_cache.ProbeHeader(_inx);
        }

        private CBGame ProbeGame(int _inx)
        {
            return m_cache.ProbeGame(_inx);
        }
        #endregion

        #region helper

        /// <summary>
        /// Each value's position is its wire number, sent as the cmd query value. For example,
        /// REQ_HEADERS is 4 and QUERY_DB is 0, so inserting or reordering members changes what the
        /// server receives.
        /// </summary>
        internal enum DBServerUserMsgType
        {
            QUERY_DB,
            NUMBERS,

            REQ_GAMES,
            GAMES,
            REQ_HEADERS,
            HEADERS,
            REQ_STATISTICS,
            STATISTICS,

            REQ_USER_INFO,
            USER_INFO,

            REQ_ECO,
            ECO,
            QUERY_USER_EXISTS,
            RESPOND_USER_EXISTS,

            REQUEST_AUTOCOMPLETE,
            AUTOCOMPLETE,
            REQUEST_ANNOTATED_GAME,
            ANNOTATED_GAME,
        }
        #endregion
    }
}
