/*
 * Declares the shared contracts of a chess framework: value enums for variants, pieces, notation,
 * ratings, sessions, time controls and lobby commands, plus interfaces for game databases, opening
 * books, engines, PGN-style parsers, position parsers and move validators. Most capabilities come
 * as a synchronous base interface plus an asynchronous extension. In each extension, a Begin
 * method takes an AsyncCallback and a context object and returns an IAsyncResult. The caller
 * passes that IAsyncResult to the matching End method to get the synchronous call's result.
 * Producers report progress through listener interfaces that callers register and unregister with
 * add/remove methods. Database access is by integer game index, singly, by range or by an index
 * list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FrameWork;

namespace ChessFrameWork
{
    /// <summary>
    /// Variant values run from 0 to 7 in declaration order. GAME_TYPE_COUNT is 8, the number of
    /// variants before it, so it can size per-variant arrays or bound loops and is not itself a
    /// variant.
    /// </summary>
    public enum GameType : int
    {
        GAME_TYPE_CLASSICAL_CHESS,
        GAME_TYPE_GIVEAWAY_CHESS,
        GAME_TYPE_CHESS_960,
        GAME_TYPE_OUK_CHATRANG,
        GAME_TYPE_TWIN_CHESS,
        GAME_TYPE_MAKRUK,
        GAME_TYPE_PAWN_CHESS,
        GAME_TYPE_ILLEGAL_CHESS,
        /// <summary>
        /// Keep this member last: inserting a variant after it would leave the new value outside
        /// the counted range.
        /// </summary>
        GAME_TYPE_COUNT
    }

    /// <summary>
    /// Event signature that carries only the sender, so handlers must query the sender again for
    /// whatever header data changed.
    /// </summary>
    public delegate void HeaderChangedHandler(object _sender);
    /// <summary>
    /// Internal to this assembly because it has no access modifier. Values are zero-based indices
    /// in declaration order, NR_FLD being 0 and DATE_FLD being 11.
    /// </summary>
    enum HeaderField : int
    {
        NR_FLD, WHITE_FLD, ELO_WH_FLD, BLACK_FLD, ELO_BL_FLD, RESULT_FLD, ECO_FLD,
        /// <summary>
        /// NUM_FLD is 12, the count of the fields before it, and can size an array with one slot
        /// per header field.
        /// </summary>
        TOURN_FLD, SITE_FLD, ROUND_FLD, BOARD_FLD, DATE_FLD, NUM_FLD
    }

    /// <summary>
    /// Sequential values from 0. SQCOL_NUM is 14, the number of colour entries before it, so
    /// per-colour tables need that many slots; new colours belong before it.
    /// </summary>
    public enum HighlightColor
    {
        HC_NULL, HC_GREEN, HC_YELLOW, HC_RED, HC_LIGHTRED, HC_LIGHTGREEN,
        HC_BLUE, HC_CYAN, HC_ORANGE, HC_GRAY, HC_WHITE, HC_BLACK,
        HC_TRANSP_BLACK, HC_TRANSP_WHITE, SQCOL_NUM
    }

    /// <summary>
    /// Internal asynchronous form of IChessBookSource.CreateBook. The book built from the filter
    /// comes back from EndCreateBook, called with the IAsyncResult that BeginCreateBook returned.
    /// </summary>
    interface IAsyncBookSource : IChessBookSource
    {
        IAsyncResult BeginCreateBook(ChessDBFilter _filter,AsyncCallback _cb,object _ctx);
        IChessBook EndCreateBook(IAsyncResult _ar);
    }

    /// <summary>
    /// Each catalog lookup of ICatalogChessDatabase is split into a Begin/End pair with the same
    /// prefix and limit arguments. The keyword pair is named GetAllKeywords, although the
    /// synchronous method it mirrors is GetKeywords.
    /// </summary>
    public interface IAsyncCatalogChessDatabase : ICatalogChessDatabase
    {
        IAsyncResult BeginGetPlayers(String _strPrefix, int _cntLimit, AsyncCallback _cb, object _ctx);
        IEnumerable<string> EndGetPlayers(IAsyncResult _ar);
        IAsyncResult BeginGetEvents(String _strPrefix, int _cntLimit, AsyncCallback _cb, object _ctx);
        IEnumerable<string> EndGetEvents(IAsyncResult _ar);
        IAsyncResult BeginGetSites(String _strPrefix, int _cntLimit, AsyncCallback _cb, object _ctx);
        IEnumerable<string> EndGetSites(IAsyncResult _ar);
        IAsyncResult BeginGetAllKeywords(String _strPrefix, int _cntLimit, AsyncCallback _cb, object _ctx);
        IEnumerable<string> EndGetAllKeywords(IAsyncResult _ar);
    }

    /// <summary>
    /// Asynchronous book probe. The context argument defaults to null, so callers that need no
    /// state in the callback can omit it; EndLookup yields the same BookResult type as Lookup.
    /// </summary>
    public interface IAsyncChessBook : IChessBook
    {
        IAsyncResult BeginLookup(ChessPosition _pos, AsyncCallback _cb, object _ctx = null);
        BookResult EndLookup(IAsyncResult _ar);
    }

    /// <summary>
    /// Name-based book creation split into Begin/End; EndFactoryBook returns the opened IChessBook.
    /// </summary>
    public interface IAsyncChessBookFactory : IChessBookFactory
    {
        IAsyncResult BeginFactoryBook(string _strName,AsyncCallback _cb,object _oCtx);
        IChessBook EndFactoryBook(IAsyncResult _ar);
    }

    /// <summary>
    /// Asynchronous counterparts of every IChessDatabase load method, each returning one game, one
    /// header or an array of them. Contexts default to null.
    /// </summary>
    public interface IAsyncChessDatabase : IChessDatabase
    {
        IAsyncResult BeginLoadGame(Int32 _inx, AsyncCallback _cb, object _objCtx = null);
        CBGame EndLoadGame(IAsyncResult _res);
        IAsyncResult BeginLoadHeader(Int32 _inx, AsyncCallback _cb, object _objCtx = null);
        CHeader EndLoadHeader(IAsyncResult _res);
        /// <summary>
        /// The range pairs take a start index and a count, while the list pairs take an arbitrary
        /// sequence of indices. Both return arrays rather than lazy sequences.
        /// </summary>
        IAsyncResult BeginLoadGamesRange(Int32 _inxStart, Int32 _cnt, AsyncCallback _cb, object _objCtx = null);
        CBGame[] EndLoadGamesRange(IAsyncResult _res);
        IAsyncResult BeginLoadHeadersRange(Int32 _inxStart, Int32 _cnt, AsyncCallback _cb, object _objCtx = null);
        CHeader[] EndLoadHeadersRange(IAsyncResult _res);
        IAsyncResult BeginLoadGames(IEnumerable<Int32> _enuInx, AsyncCallback _cb, object _objCtx = null);
        CBGame[] EndLoadGames(IAsyncResult _res);
        IAsyncResult BeginLoadHeaders(IEnumerable<Int32> _enuInx, AsyncCallback _cb, object _objCtx = null);
        CHeader[] EndLoadHeaders(IAsyncResult _res);
        /// <summary>
        /// Synchronous loaders by index declared alongside the inherited LoadHeader and LoadGame.
        /// Implementations therefore expose two synchronous entry points with the same signature
        /// shape.
        /// </summary>
        CHeader LoadHeaderSync(Int32 _inx);
        CBGame LoadGameSync(Int32 _inx);
    }

    /// <summary>
    /// Opens or creates a database by name without blocking the caller. _bReadOnly and _bCreate
    /// pass straight through as in IChessDatabaseFactory.Factory.
    /// </summary>
    public interface IAsyncChessDatabaseFactory : IChessDatabaseFactory
    {
        IAsyncResult BeginFactory(string _strName, bool _bReadOnly,bool _bCreate,AsyncCallback _cb, object _oCtx);
        IChessDatabase EndFactory(IAsyncResult _ar);
    }

    /// <summary>
    /// Builds a database from an already open Stream. A MIME type and a name come with it, so the
    /// implementation can pick a format without a file path.
    /// </summary>
    public interface IAsyncChessDatabaseStreamFactory : IChessDatabaseStreamFactory
    {
        IAsyncResult BeginStreamFactory(Stream _stm, string _strMime, string _strName,AsyncCallback _cb,object _ctx);
        IChessDatabase EndStreamFactory(IAsyncResult _ar);
    }

    /// <summary>
    /// Creates an engine with no arguments, so the implementing object alone determines which
    /// engine is built. IChessEngineMeta extends this interface, so each engine description can
    /// start its own engine.
    /// </summary>
    public interface IAsyncChessEngineFactory
    {
        IAsyncResult BeginFactory(AsyncCallback _cb, object _ctx);
        IChessEngine EndFactory(IAsyncResult _ar);
    }

    /// <summary>
    /// Same Begin/End shape as IAsyncChessEngineFactory, but with a name that selects which engine
    /// to build. The manager and package interfaces inherit this form.
    /// </summary>
    public interface IAsyncChessEngineFactoryExt
    {
        IAsyncResult BeginFactory(string _strName, AsyncCallback _cb, object _ctx);
        IChessEngine EndFactory(IAsyncResult _ar);
    }

    /// <summary>
    /// Asynchronous form of ISearchableChessDatabase.Search. The subset argument plays the role of
    /// the synchronous method's _setSuperHint, and EndSearch returns the matching index subset.
    /// </summary>
    public interface IAsyncSearchableChessDatabase : ISearchableChessDatabase
    {
        IAsyncResult BeginSearch(ChessDBFilter _fltr, IIndexSubset _setInx, AsyncCallback _cb, object _ctx);
        IIndexSubset EndSearch(IAsyncResult _ar);
    }

    /// <summary>
    /// Each update of IUpdatableChessDatabase becomes a Begin/End pair. EndAppendGame yields the
    /// Int32 that AppendGame returns, and the other End methods return nothing.
    /// </summary>
    public interface IAsyncUpdatableChessDatabase : IUpdatableChessDatabase
    {
        IAsyncResult BeginReplaceGame(CBGame _gm, Int32 _inx, AsyncCallback _cb, object _ctx);
        void EndReplaceGame(IAsyncResult _ar);
        IAsyncResult BeginAppendGame(CBGame _gm,AsyncCallback _cb,object _ctx);
        Int32 EndAppendGame(IAsyncResult _ar);
        IAsyncResult BeginReplaceHeader(CHeader _hdr, Int32 _inx, AsyncCallback _cb, object _ctx);
        void EndReplaceHeader(IAsyncResult _ar);
        IAsyncResult BeginDeleteGame(Int32 _inx, AsyncCallback _cb, object _ctx);
        void EndDeleteGame(IAsyncResult _ar);
        IAsyncResult BeginDeleteGames(IEnumerable<Int32> _arrInx, AsyncCallback _cb, object _ctx);
        void EndDeleteGames(IAsyncResult _ar);
    }

    /// <summary>
    /// Handle for an operation that may be stopped. CanBeCanceled can be checked first, and Cancel
    /// reports success as a bool instead of throwing by contract.
    /// </summary>
    public interface ICancelable
    {
        bool CanBeCanceled { get; }
        bool Cancel();
    }

    /// <summary>
    /// Starts a deletion and returns a cancellation handle instead of waiting for it. The caller
    /// keeps the ICancelable to stop it.
    /// </summary>
    public interface ICancelableUpdatableChessDatabase
    {
        ICancelable DeleteGameCancelable(Int32 _inx);
    }

    /// <summary>
    /// Prefix lookups over the names stored in a database. Each returns at most _cntLimit strings
    /// by its signature. MinimalLength is the only other member and is exposed so callers can
    /// compare a prefix's length with it before querying.
    /// </summary>
    public interface ICatalogChessDatabase
    {
        IEnumerable<String> GetPlayers(String _strPrefix, int _cntLimit);
        IEnumerable<String> GetEvents(String _strPrefix, int _cntLimit);
        IEnumerable<String> GetSites(String _strPrefix, int _cntLimit);
        IEnumerable<String> GetKeywords(String _strPrefix, int _cntLimit);
        int MinimalLength { get; }
    }

    /// <summary>
    /// An opening book is both IDisposable and has an explicit Close. Can tests a BookCapabilty
    /// value, so callers check support before relying on an optional feature.
    /// </summary>
    public interface IChessBook : IDisposable
    {
        BookResult                                          Lookup(ChessPosition _pos);
        void                                                Close();
        bool                                                Can(BookCapabilty _cap);
    }

    public interface IChessBookFactory
    {
        IChessBook                                          FactoryBook(string name);
    }

    public interface IChessBookSource
    {
        IChessBook                                          CreateBook(ChessDBFilter _filter) ;
    }

    /// <summary>
    /// Games are addressed by Int32 index, and Count gives the number of games. StableIds tells
    /// whether an index keeps naming the same game, which matters when indices are cached across
    /// updates or deletions. ReadOnly tells whether the IUpdatableChessDatabase operations may be
    /// used.
    /// </summary>
    public interface IChessDatabase : IDisposable
    {
        DBFormat                                            Format { get; }
        String                                              Path { get; }
        String                                              Name { get; }
        DBType                                              ContentType { get; }
        CBGame                                              LoadGame(Int32 _inx);
        CHeader                                             LoadHeader(Int32 _inx);
        /// <summary>
        /// Range loads take a start index and a count, and list loads take any sequence of indices.
        /// Both return arrays, and headers can be read without loading whole games.
        /// </summary>
        CBGame[]                                            LoadGamesRange(Int32 _inxStart, Int32 _cnt);
        CHeader[]                                           LoadHeadersRange(Int32 _inxStart, Int32 _cnt);
        CBGame[]                                            LoadGames(IEnumerable<Int32> _enuInx);
        CHeader[]                                           LoadHeaders(IEnumerable<Int32> _enuInx);
        Int32                                               Count { get; }
        bool                                                ReadOnly { get; }
        void                                                Close();
        bool                                                StableIds { get; }

    }

    public interface IChessDatabaseFactory
    {
        /// <summary>
        /// Opens a database by name. _bReadOnly and _bCreate are passed separately, so callers can
        /// request a read-only open and creation of a missing database independently.
        /// </summary>
        IChessDatabase                                      Factory(string _strName,bool _bReadOnly,bool _bCreate);
    }

    public interface IChessDatabaseStreamFactory
    {
        IChessDatabase                                      Factory(Stream _stm, string _strMime, string _strName);
    }

    /// <summary>
    /// A running engine's contract. Results arrive through IChessEngineListener objects added with
    /// AddListener, not as return values. Prepared, Calculating and Quited expose its lifecycle
    /// state for callers to check between commands.
    /// </summary>
    public interface IChessEngine
    {
        string                                                  Name { get; }
        string                                                  Author { get; }
        void                                                    AddListener(IChessEngineListener _lstnr);
        void                                                    RemoveListener(IChessEngineListener _lstnr);
        void                                                    Prepare();
        bool                                                    Prepared { get; }
        bool                                                    Calculating { get; }
        bool                                                    Quited { get; }
        void                                                    Quit();
        void                                                    PonderHit();
        void                                                    Stop();
        void                                                    NewGame();
        /// <summary>
        /// Starts a calculation from a FEN position followed by moves. The moves come as an array
        /// plus a separate count, and _cmd carries the search instructions.
        /// </summary>
        void                                                    Go(string _strFEN,LWMove[] _arrMvs,int _cntMvs,GoCmd _cmd);
        /// <summary>
        /// Options describes the settable options, and SetOption/GetOption move their values by
        /// name as untyped objects, so callers must supply the type the option expects.
        /// </summary>
        OptionMetaData[]                                        Options { get; }
        void                                                    SetOption(string _strName, object _oVal);
        object                                                  GetOption(string _strName);
        /// <summary>
        /// ForceQuit sits beside Quit and Stop as a separate command, and Quited reports whether
        /// the engine has quit.
        /// </summary>
        void                                                    ForceQuit();
        IChessEngineMeta                                        Meta { get; }
        bool                                                    Debug { get; set; }
        ChessPosition                                           CurrentPosition { get; }
        Int64                                                   CalculatingMilliseconds { get; }
    }

    /// <summary>
    /// Asynchronous activation with a system-specific parameter object. EndActivate returns the
    /// outcome as a bool, and Activated exposes the resulting state.
    /// </summary>
    public interface IChessEngineActivation
    {
        bool                                                Activated { get; }
        IAsyncResult                                        BeginActivate(Object _oSysParam,AsyncCallback _cb, object _ctx);
        bool                                                EndActivate(IAsyncResult _ar);
    }

    /// <summary>
    /// Synchronous engine creation driven by a CreateEngineOptions value.
    /// </summary>
    public interface IChessEngineFactory
    {
        IChessEngine                                        CreateEngine(CreateEngineOptions createEngineOptions);
    }

    /// <summary>
    /// Callbacks an engine raises to its registered listeners. Each receives the engine as _sender,
    /// so one listener can serve several engines at once.
    /// </summary>
    public interface IChessEngineListener
    {
        void OnReady(IChessEngine _sender);
        /// <summary>
        /// Reports the chosen move together with a second move for pondering.
        /// </summary>
        void OnBestMove(IChessEngine _sender,LWMove _mvBest,LWMove _mvPonder);
        void OnInfo(IChessEngine _sender,int _depth,int _seldepth,Int64 _nodes,int _nps);
        /// <summary>
        /// The LineEvalType tells whether _eval is a lower bound, an upper bound or exact, and
        /// _bMateIn marks a mate score. The moves arrive as an array plus a count, as in Go.
        /// </summary>
        void OnLine(IChessEngine _sender,int _depth,int _seldepth,LineEvalType _type,bool _bMateIn,int _eval,int _num, LWMove[] _arrMvs, int _cntMvs);
        void OnCurrentLine(IChessEngine _sender, LWMove[] _arrMvs, int _cntMvs);
        void OnCurrMove(IChessEngine _sender,int _num,LWMove _mv);
        void OnDebugString(IChessEngine _sender,string _strDebug);
        void OnErrorAtLoop(IChessEngine _sender);
    }

    /// <summary>
    /// Registry of installed engines. Indexing by position or string ID returns a package, while
    /// AllEngines gives the engines themselves. The inherited name-based factory lets it start an
    /// engine directly.
    /// </summary>
    public interface IChessEngineManager : IAsyncChessEngineFactoryExt
    {
        int                                                     Count { get; }
        IChessEngineMetaPackage                                 this[int _inx] { get; }
        IChessEngineMetaPackage                                 this[String _strID]{get;}
        IChessEngineMetasCollection                             AllEngines { get; }
        IChessEngineMeta                                        DefaultEngine { get; }
        void                                                    Refresh();
    }

    /// <summary>
    /// Describes one engine and, through IAsyncChessEngineFactory, creates it with no further
    /// arguments.
    /// </summary>
    public interface IChessEngineMeta : IAsyncChessEngineFactory
    {
        String                                  Name { get; }
        String                                  Author { get; }
        String                                  Description { get; }
        Object                                  Art { get; }
        String                                  ID { get; }
        String                                  GlobalID { get; }
        String                                  Url { get; }
        String                                  License { get; }
    }

    /// <summary>
    /// A package is a collection of engine descriptions and can create an engine by name. Uninstall
    /// applies to the package as a whole.
    /// </summary>
    public interface IChessEngineMetaPackage : IChessEngineMetasCollection, IAsyncChessEngineFactoryExt
    {
        String                                  Packager { get; }
        String                                  Url { get; }
        String                                  License { get; }
        String                                  ID { get; }
        void                                    Uninstall();
    }

    /// <summary>
    /// Engine descriptions can be reached by position, by string ID or as an enumerable.
    /// </summary>
    public interface IChessEngineMetasCollection
    {
        int                         Count { get; }
        IChessEngineMeta            this[int _inx] { get; }
        IChessEngineMeta            this[String _strID] { get; }
        IEnumerable<IChessEngineMeta> AsEnumerable { get; }
    }
    /// <summary>
    /// Event registration only; the navigation events are declared elsewhere.
    /// </summary>
    public interface IGameNavigation
    {
        void                        addEvents(IGameNavigationEvents ievents);
        void                        removeEvents(IGameNavigationEvents ievents);
    }

    /// <summary>
    /// Event-driven game parser. Every IGameParserEvents callback receives the parser itself, so a
    /// handler reads Tag and Value from it during tagParsed rather than getting them as arguments.
    /// </summary>
    public interface IGameParser
    {
        String                      Filename { get; set; }
        GameParserState.State       State { get; set; }
        String                      Tag { get; }
        String                      Value { get; }
	    /// <summary>
	    /// parse() takes no arguments, so its input has to be set up beforehand; Filename is the
	    /// settable member for that.
	    /// </summary>
	    void                        parse();
        void                        addEvents(IGameParserEvents ievents);
        void                        removeEvents(IGameParserEvents ievents);
    }

    /// <summary>
    /// Called by the parser as it meets games, variations, tags, NAGs, moves and comments.
    /// enterVariation and exitVariation bracket nested lines, and finished marks the end of
    /// parsing.
    /// </summary>
    public interface IGameParserEvents
    {
	    void                        newGame(IGameParser iParser);
	    void                        enterVariation(IGameParser iParser);
	    void                        exitVariation(IGameParser iParser);
	    void                        finished(IGameParser iParser);
	    void                        tagParsed(IGameParser iParser);
	    void                        nagParsed(IGameParser iParser);
	    void                        moveParsed(IGameParser iParser);
	    void                        commentParsed(IGameParser iParser);
    }

    /// <summary>
    /// Parses a position string and reports its contents through IPositionEvents instead of
    /// returning a board.
    /// </summary>
    public interface IPosition
    {
        void                        parse(String str);
        void                        addEvents(IPositionEvents ievents);
        void                        removeEvents(IPositionEvents ievents);
    }

    public interface IPositionEvents
    {
        /// <summary>
        /// Squares are plain ints and the side to move is a Boolean here, not the Side enum, so
        /// handlers must agree on both encodings.
        /// </summary>
        void placePiece(Piece piece,int square);
        void setColor(Boolean bColor);
        /// <summary>
        /// One flag for each castling right: white king side, white queen side, black king side,
        /// black queen side.
        /// </summary>
        void setCastling(Boolean WK,Boolean WQ, Boolean BK, Boolean BQ);
        void finished();
    }

    public interface ISearchableChessDatabase
    {
        /// <summary>
        /// Returns the games matching the filter. The second argument is a subset passed as a hint,
        /// by its name a superset of the result.
        /// </summary>
        IIndexSubset    Search(ChessDBFilter _fltr, IIndexSubset _setSuperHint);
    }

    public interface IUpdatableChessDatabase
    {
        /// <summary>
        /// ReplaceGame and ReplaceHeader overwrite the entry at an existing index. AppendGame
        /// returns an Int32 for the added game.
        /// </summary>
        void        ReplaceGame(CBGame _gm, Int32 _inx);
        Int32       AppendGame(CBGame _gm);
        void        ReplaceHeader(CHeader _hdr, Int32 _inx);
        void        DeleteGame(Int32 _inx);
        void        DeleteGames(IEnumerable<Int32> _arrInx);
    }

    public interface IValidation
    {
        /// <summary>
        /// Checks and performs a move given as piece and algebraic square strings, returning a
        /// Boolean. Consequences arrive through the registered IValidationEvents.
        /// </summary>
        Boolean                     move(Piece piece, string fromSquare, string toSquare);
        void                        addEvents(IValidationEvents ievents);
        void                        removeEvents(IValidationEvents ievents);
    }

    public interface IValidationEvents
    {
        /// <summary>
        /// The piece is passed by ref, so the handler picks the promotion piece by assigning to it.
        /// </summary>
        void        Promotion(bool color, string square, ref Piece piece);
        void        KingIsMated();
        void        KingIsStaleMated();
        void        KingIsInCheck();
        void        KingIsFree();
        void        finishedMove();
        /// <summary>
        /// Carries the from and to squares so a listener can redraw only those squares.
        /// </summary>
        void        updateBoard(string FromSquare, string ToSquare);
    }

    /// <summary>
    /// No member is 0, so default(LineEvalType) is not a named value. Exact (3) equals LowerBound |
    /// UpperBound numerically.
    /// </summary>
    public enum LineEvalType
    {
	    LowerBound = 1,
        UpperBound = 2,
	    Exact      = 3
    };
    /// <summary>
    /// Values start at 0 with Done and follow declaration order, so only Done reports success.
    /// </summary>
    public enum LineOpResult
    {
        Done                                    // ok
    ,   NoMoreLines                             // max number of lines is reached
    ,   DoneNothing                             // the desired move is bad
    ,   NoMainLine                              // there is no main line yet
    ,   TooMuchLines                            // adding the desired line would cause too much lines
    ,   NoMemory                                // there is no memory left
    ,   NotInLine                               // move is not in the current line
    ,   NoLineToDelete                          // last line cannot be deleted
    };

    /// <summary>
    /// Numbers start at 1 and are fixed explicitly. Aliases mark ranges: ID_SEEK_FIRST shares 33
    /// with ID_SEEK_BULLET and ID_SEEK_LAST shares 52 with ID_SEEK_REPEAT, giving 20 seek ids, and
    /// ID_ANNOUNCE_FIRST..ID_ANNOUNCE_LAST span 112 to 116, five ids. ID_LOBBY_COMMANDNUM follows
    /// ID_SERVERSETTINGS implicitly and is 118.
    /// </summary>
    public enum LobbyCommandId : int
    {
        ID_PANE_SERVERS = 1
    ,   ID_PANE_CHALLENGELISTS = 2
    ,   ID_PANES_STREAMING = 3
    ,   ID_PANES_ENCODER = 4
    ,   ID_PANE_CHAT = 5
    ,   ID_PANE_EXTRACHAT = 6
    ,   ID_PANE_PLAYERS = 7
    ,   ID_PANE_GAMES = 8
    ,   ID_PLAY_PAUSE = 9
    ,   ID_FORMULA_UNRATED = 10
    ,   ID_FORMULA_RATED = 11
    ,   ID_FORMULA_DUCATS = 12
    ,   ID_FORMULA_NOCOMPS = 13
    ,   ID_FORMULA_NOCENTAURS = 14
    ,   ID_FORMULA_FASTCONNONLY = 15
    ,   ID_FORMULA_ACTIVATE = 16
    ,   ID_OPEN_GAMES = 17
    ,   ID_OPEN_KIBITZ_GAMES = 18
    ,   ID_OPEN_SOLVED_TACTICS = 19
    ,   ID_LOBBY_DEFAULT_NEW = 20
    ,   ID_NEW_POSTMESSAGE = 21
    ,   ID_NEW_BROADCAST = 22
    ,   ID_NEW_TOURNAMENT = 23
    ,   ID_NEW_SIMUL = 24
    ,   ID_NEW_MULTI_BROADCAST = 25
    ,   ID_NEW_AUDIOMEDIABROADCAST = 26
    ,   ID_NEW_VIDEOMEDIABROADCAST = 27
    ,   ID_LOBBY_DEFAULT_OPEN = 28
    ,   ID_OPEN_TOURNAMENT = 29
    ,   ID_OPEN_SIMUL = 30
    ,   ID_EDIT_PLAYINGMODE = 31
    ,   ID_PLAY_SEEK = 32
    ,   ID_SEEK_FIRST = 33
    ,   ID_SEEK_BULLET = 33
    ,   ID_SEEK_BLITZ = 34
    ,   ID_SEEK_SLOW = 35
    ,   ID_SEEK_BLITZ_30 = 36
    ,   ID_SEEK_BLITZ_40 = 37
    ,   ID_SEEK_BLITZ_50 = 38
    ,   ID_SEEK_BLITZ_41 = 39
    ,   ID_SEEK_BLITZ_32 = 40
    ,   ID_SEEK_BLITZ_52 = 41
    ,   ID_SEEK_BULLET_10 = 42
    ,   ID_SEEK_BULLET_20 = 43
    ,   ID_SEEK_BULLET_11 = 44
    ,   ID_SEEK_BULLET_01 = 45
    ,   ID_SEEK_BULLET_21 = 46
    ,   ID_SEEK_SLOW_16_0 = 47
    ,   ID_SEEK_SLOW_15_5 = 48
    ,   ID_SEEK_SLOW_15_10 = 49
    ,   ID_SEEK_SLOW_20_0 = 50
    ,   ID_SEEK_SLOW_30_0 = 51
    ,   ID_SEEK_REPEAT = 52
    ,   ID_SEEK_LAST = 52
    ,   ID_SEEK_RATED = 53
    ,   ID_SERVER_TACTICS = 54
    ,   ID_FORMULA_ELOMIN = 55
    ,   ID_FORMULA_ELOMAX = 56
    ,   ID_FORMULA_TIMEMIN = 57
    ,   ID_FORMULA_TIMEMAX = 58
    ,   ID_FORMULA_GAINMIN = 59
    ,   ID_FORMULA_GAINMAX = 60
    ,   ID_FORMULA_MINRANK = 61
    ,   ID_FORMULA_OVERRIDE = 62
    ,   ID_FORMULA_RESET = 63
    ,   ID_FORMULA_DIALOG = 64
    ,   ID_FORMULA_STRENGTH = 65
    ,   ID_FORMULA_CLOCK = 66
    ,   ID_VIEW_RATING = 67
    ,   ID_TOOLS_RANKINFO = 68
    ,   ID_VIEW_MYDATA = 69
    ,   ID_EDIT_USERDATA = 70
    ,   ID_EDIT_PICTURE = 71
    ,   ID_EDIT_PASSWORD = 72
    ,   ID_EDIT_FRIENDS = 73
    ,   ID_EDIT_IGNORES = 74
    ,   ID_EDIT_SEARCH_FRIENDS = 75
    ,   ID_PAYMENTS_VIEW_ACCOUNT = 76
    ,   ID_PAYMENTS_FILL_ACCOUNT = 77
    ,   ID_PAYMENTS_PAY_SELECTED_PLAYER = 78
    ,   ID_PAYMENTS_BUY_WITH_DUCATS = 79
    ,   ID_PAYMENTS_VOUCHER = 80
    ,   ID_PAYMENTS_SUBSCRIPTION = 81
    ,   ID_PAYMENTS_TERMS = 82
    ,   ID_VIEW_BESTGAME = 83
    ,   ID_VIEW_LIVESTREAM = 84
    ,   ID_VIEW_LIVETOURNAMENTS = 85
    ,   ID_SEARCH_TITLEDPLAYERS = 86
    ,   ID_EDIT_SEARCH_PLAYER = 87
    ,   ID_VIEWUSERINFO = 88
    ,   ID_VIEWRATINGINFO = 89
    ,   ID_VIEW_TOPRATINGLIST_SLOW = 90
    ,   ID_VIEW_TOPRATINGLIST_BLITZ = 91
    ,   ID_VIEW_TOPRATINGLIST_BULLET = 92
    ,   ID_VIEW_TOPRATINGLIST_TACTICS = 93
    ,   ID_VIEW_TOPRATINGLIST_ENGINE_BULLET = 94
    ,   ID_VIEW_TOPRATINGLIST_ENGINE = 95
    ,   ID_VIEW_TOPRATINGLIST_ENGINE_SLOW = 96
    ,   ID_VIEW_TOPRATINGLIST_CENTAUR = 97
    ,   ID_VIEW_TOPRATINGLIST_CHESS_960 = 98
    ,   ID_VIEW_TOPRATINGLIST_GIVEAWAY = 99
    ,   ID_VIEW_TOPRATINGLIST_TWIN_CHESS = 100
    ,   ID_VIEW_TOPRATINGLIST_OUK_CHATRANG = 101
    ,   ID_VIEW_TOPAPPLAUSELIST = 102
    ,   ID_VIEW_TOPMANNERSLIST = 103
    ,   ID_VIEW_TOPNRGAMESLIST = 104
    ,   ID_TOOLS_BREAKCONNECTION = 105
    ,   ID_TOOLS_UPLOADHTML = 106
    ,   ID_TOOLS_TIMEZONECONVERTER = 107
    ,   ID_TOOLS_STATISTICS = 108
    ,   ID_TOOLS_WEATHER = 109
    ,   ID_TOOLS_RECONNECT = 110
    ,   ID_TOOLS_PING = 111
    ,   ID_ANNOUNCE_FIRST = 112
    ,   ID_ANNOUNCE_ROOK = 112
    ,   ID_ANNOUNCE_QUEEN = 113
    ,   ID_ANNOUNCE_KING = 114
    ,   ID_ANNOUNCE_TOPGM = 115
    ,   ID_ANNOUNCE_VIP = 116
    ,   ID_ANNOUNCE_LAST = 116
    ,   ID_SERVERSETTINGS           = 117
    ,   ID_LOBBY_COMMANDNUM
    };

    /// <summary>
    /// Apart from MET_CANCEL (-1), each mode is a single bit from 1&lt;&lt;6 (64) to 1&lt;&lt;12
    /// (4096), so modes can be tested with bitwise AND; -1 has every bit set.
    /// </summary>
    [System.Reflection.Obfuscation(Feature = "rule=features:AllObfuscations")]
    public enum MoveEnterType
    {
            MET_CANCEL = -1
        ,   MET_QUERY = (1 << 6)                        // do not modify anything
        ,   MET_OVERWRITE_MAIN = (1 << 7)               // overwrite everything behind current move in given line
        ,   MET_OVERWRITE_LINE = (1 << 8)               // overwrite like above, but only in current line
        ,   MET_NEWLINE = (1 << 9)                      // append to list of line, if no match is found
        ,   MET_INSERT = (1<<10)                        // insert into current line without overwrite
        ,   MET_NEWMAINLINE = (1<<11)                   // modify the main line as if it was new - for example remove all history
        ,   MET_INSERT_MAIN = (1<<12)					// like above, but in the main line
    };

    /// <summary>
    /// Raised after a move is entered, with the move, the MoveEnterType mode used and the index of
    /// the line it went into.
    /// </summary>
    public delegate void MoveHandler(object _sender,CBMove _mvDone, MoveEnterType _type, int _line );

    public delegate void NavigateHandler(object _sender);

    /// <summary>
    /// Hands the handler a CBApp.OnPrompt delegate and an extra object along with the sender.
    /// </summary>
    public delegate void NewMoveHandler(object _sender, CBApp.OnPrompt del, object o);

    /// <summary>
    /// The low two bits choose the base style, and TYPE (3) masks them; LONG and FIGURIN are
    /// separate bits. For example, DESC | FIGURIN is 9, and 9 &amp; TYPE gives 1, which is DESC.
    /// ALG is 0, so it only shows as the absence of DESC and CORR.
    /// </summary>
    [Flags]
    public enum NotaType : int
    {
        ALG = 0, DESC = 1, CORR = 2, TYPE = 3, LONG = 4, FIGURIN = 8
    };


    /// <summary>
    /// Sequential from 0, with NOTIFYCLIENT_NONE as the default value.
    /// </summary>
    public enum NotifyClient
        {
            NOTIFYCLIENT_NONE
        ,   NOTIFYCLIENT_YOUR_CONNETION_IS_TOO_SLOW
        ,   NOTIFYCLIENT_N_SEEKS_MATCHES
        };

    /// <summary>
    /// Sequential values from 0, one for each kind of option control.
    /// </summary>
    [System.Reflection.Obfuscation(Feature = "rule=features:AllObfuscations")]
    public enum OptionType : int
    {
            CHECK = 0   // check box
        ,   SPIN        // combo for integers
        ,   COMBO       // dropdown box
        ,   BUTTON      // just a button
        ,   STRING      // combo for string
        ,   PATH        // the parameter is a path and should be handled by a folder selector
    };

    /// <summary>
    /// PGN_FLAG_COUNT is 1, the number of flags before it.
    /// </summary>
    public enum PGNFLAGS
    {
            PGN_FLAG_DELETED                        // the game is deleted
        ,   PGN_FLAG_COUNT
    };

    /// <summary>
    /// Stored in a byte. The uncoloured kinds 1 to 6 equal the white pieces, and each black piece
    /// is its white piece plus 8: BLACK_ROOK is 13, which is 5 | 8. So value &amp; 7 gives the kind
    /// and value &amp; 8 the colour. COUNT is 15, one past BLACK_PAWN, so per-piece tables need 15
    /// slots, with 7 and 8 left unnamed.
    /// </summary>
    public enum Piece : byte
    {
		NULL=0
	,	KING=1
	,	QUEEN=2
	,	KNIGHT=3
	,	BISHOP=4
	,	ROOK=5
	,	PAWN=6
	,	WHITE_KING=1
	,	WHITE_QUEEN=2
	,	WHITE_KNIGHT=3
	,	WHITE_BISHOP=4
	,	WHITE_ROOK=5
	,	WHITE_PAWN=6
	,	BLACK_KING=9
	,	BLACK_QUEEN=10
	,	BLACK_KNIGHT=11
	,	BLACK_BISHOP=12
	,	BLACK_ROOK=13
	,	BLACK_PAWN=14
	,	COUNT=15
    };

    /// <summary>
    /// Internal bit set. USERDATA (0x0F) and TIME (0x30) are unions of the bits before them, and
    /// LIMITED is 0x60000. ELO and NGAMES both include the NO_RECENT bits, so they overlap in
    /// 0x6000. No member uses 0x1000 or 0x8000.
    /// </summary>
    [Flags]
    enum RankInfoFlags : int
        {
	        NONE = 0x00
        ,	NAME = 0x01
        ,	EMAIL = 0x02
        ,	COUNTRY = 0x04
        ,	COORDINATES = 0x08
        ,	USERDATA = 0x0F		//=Name | EMail | Country | Coordinates
        ,	LOGINDAYS = 0x10
        ,	LOGINTIME = 0x20
        ,	TIME = 0x30			//= LoginDays | LoginTime
        ,   BULLET_ELO = 0x40
        ,	BULLET_NGAMES = 0x80
        ,	BLITZ_ELO = 0x100
        ,	BLITZ_NGAMES = 0x200
        ,	SLOW_ELO = 0x400
        ,	SLOW_NGAMES = 0x800
        ,   NO_RECENTBULLET = 0x2000
        ,   NO_RECENTBLITZ = 0x4000
        ,	ELO = BULLET_ELO | BLITZ_ELO | SLOW_ELO | NO_RECENTBULLET | NO_RECENTBLITZ
        ,	NGAMES = BULLET_NGAMES | BLITZ_NGAMES | SLOW_NGAMES | NO_RECENTBULLET | NO_RECENTBLITZ
        ,   FAIRNESS = 0x10000
        ,   UPPERLIMITSET = 0x20000
        ,   LOWERLIMITSET = 0x40000
        ,   LIMITED = (UPPERLIMITSET | LOWERLIMITSET)
    };
    /// <summary>
    /// Internal two-value tag, DATA being 0 and REQUEST 1.
    /// </summary>
    enum RankMsgType
        {
	        DATA, REQUEST
        };
    /// <summary>
    /// Mixes counts with bit flags. COUNT (5) equals BULLET | SLOW, SPECIAL_COUNT (1) equals
    /// BULLET, and SPECIAL_TACTICS and SPECIAL_RATING are both 0x010000, so these pairs are the
    /// same value at runtime. Variant ratings combine BLITZ with a variant bit: CHESS_960 is 2 |
    /// 32, that is 34. ALL is 7 | 8 | 16 | 0x10E0, giving 0x10FF.
    /// </summary>
    public enum RatingType : int
        {
            COUNT = 5
        ,   COUNT_EX = 10
        ,	COUNT_MAX = 11		//COUNT_EX + 1
        ,	NONE = 0
        ,	BULLET = 1
        ,	BLITZ = 2
        ,	SLOW = 4
        ,	CLOCKS = BULLET | BLITZ | SLOW
        ,	ENGINE = 8
        ,	CENTAUR = 16
        ,	VARIANT_CHESS_960 = 32
        ,	VARIANT_GIVEAWAY = 64
        ,	VARIANT_TWIN_CHESS = 128
        ,	ENGINE_SLOW = (ENGINE | SLOW)
        ,	ENGINE_BULLET = (ENGINE | BULLET)
        ,	HUMAN = (BULLET | BLITZ | SLOW)
        ,	COMPUTER = (ENGINE | CENTAUR)
        ,	VARIANT_OUK_CHATRANG = 0x1000
        ,	ALL_EX1 = VARIANT_OUK_CHATRANG
        ,	VARIANTS = VARIANT_CHESS_960 | VARIANT_GIVEAWAY | VARIANT_TWIN_CHESS | VARIANT_OUK_CHATRANG	// 0x10e0
        ,	CHESS_960 = (BLITZ | VARIANT_CHESS_960)
        ,	GIVEAWAY = (BLITZ | VARIANT_GIVEAWAY)
        ,	TWIN_CHESS = (BLITZ | VARIANT_TWIN_CHESS)
        ,	OUK_CHATRANG = (BLITZ | VARIANT_OUK_CHATRANG)
        ,	ALL = CLOCKS | ENGINE | CENTAUR | VARIANTS		// 0x10ff
        ,	SPECIAL_COUNT = 1
        ,	SPECIAL_TACTICS = 0x010000
        ,	SPECIAL_RATING = 0x010000
        ,	TOTAL_COUNT = 12
        };

    /// <summary>
    /// RT_ZERO_ONE, RT_DRAW, RT_ONE_ZERO and RT_LINE run 0 to 3. RT_DEFAULT is an alias of RT_DRAW,
    /// so both are 1, and RT_NUM is given explicitly instead of following on.
    /// </summary>
    public enum ResultType
    {
            RT_ZERO_ONE
        ,   RT_DRAW
        ,   RT_ONE_ZERO
        ,   RT_LINE
        ,   RT_DEFAULT	=	RT_DRAW
        ,   RT_NUM      =   165
    };

    /// <summary>
    /// Plain sequential values from 0 to 17 with no count member and no flags, so a setting holds
    /// exactly one mode.
    /// </summary>
    public enum SCST
        {
            SCS_CLOCKSBACKWARDS
        ,   SCS_TIME
        ,   SCS_SERIOUS
        ,   SCS_CLOCKSFORWARDS
        ,   SCS_CONSTANTTIME
        ,   SCS_TIMEPERMOVE
        ,   SCS_SAMETIME
        ,   SCS_ANALYSE
        ,   SCS_DEPTH
        ,   SCS_NODES
        ,   SCS_MATE
        ,	SCS_SELFMATE
        ,   SCS_HELPMATE
        ,	SCS_HEURISTIC_MATE
        ,	SCS_HEURISTIC_SELFMATE
        ,	SCS_HEURISTIC_HELPMATE
        ,	SCS_HANDICAP
        ,	SCS_TACTICFINDER
    };

    /// <summary>
    /// Each member is one distinct bit from 0x1 to 0x800000, so a session combines them freely; a
    /// rated game with a clock is RATED | WITHCLOCK, 0x3. Engine, centaur and GM markers come in
    /// separate WHITE_ and BLACK_ bits, one per player.
    /// </summary>
    [Flags]
    public enum SessionBits : int
            {
                NONE			= 0
            ,   RATED			= 0x00000001
            ,   WITHCLOCK		= 0x00000002
            ,   ALLOWTRANSMITGAME = 0x00000004
            ,   TAKEBACK		= 0x00000008
            ,   WITHNETMEETING	= 0x00000010
            ,   ANALYSIS		= 0x00000020
            ,   RESUME			= 0x00000040	//MATCH ONLY
            ,   IN_TOURNAMENT	= 0x00000080
            ,   IN_SIMUL		= 0x00000100
            ,   WITH_STARTMOVES	= 0x00000200	//MATCH ONLY
            ,   PRIVATE			= 0x00000400	//MATCH ONLY
            ,   WITHSTREAMING	= 0x00000800	//MATCH ONLY
            ,   WITH_MANUALCLOCK = 0x00001000	//MATCH ONLY, white and black clock is handled by client
            ,   DUCATSSTAKE		= 0x00002000	// the stake is in ducats
            ,   WHITE_ENGINE	= 0x00004000
            ,   BLACK_ENGINE	= 0x00008000
            ,   WHITE_CENTAUR	= 0x00010000
            ,   BLACK_CENTAUR	= 0x00020000
            ,   WHITE_GM		= 0x00040000
            ,   BLACK_GM		= 0x00080000
            ,   PREMIUM			= 0x00100000	//MATCH ONLY
            ,   AUTOSTARTENCODER = 0x00200000	//MATCH ONLY
            ,   BLOCK_ENGINES	= 0x00400000	//MATCH ONLY
            ,   MATCH			= 0x00800000	// a game with more than one round
            };
    /// <summary>
    /// Members are single bits without a [Flags] attribute. ST_COMPUTER is 0x600, ST_ENGINE |
    /// ST_CENTAUR. ST_SORTMASK, 0x3027, is exactly ST_IMPORTANT | ST_STREAM | ST_RATED |
    /// ST_ANALYSIS | ST_BROADCAST | ST_GAME.
    /// </summary>
    public enum SessionType
        {
            ST_UNKNOWN          = 0x0000
	    ,   ST_GAME             = 0x0001
	    ,   ST_BROADCAST        = 0x0002
	    ,   ST_ANALYSIS         = 0x0004
	    ,   ST_SETUP            = 0x0008
	    ,   ST_ABORTED          = 0x0010
	    ,   ST_RATED            = 0x0020
	    ,   ST_BULLET           = 0x0040
	    ,   ST_BLITZ            = 0x0080
	    ,   ST_SLOW             = 0x0100
	    ,   ST_ENGINE           = 0x0200
	    ,   ST_CENTAUR          = 0x0400
	    ,   ST_HTTP_STREAM      = 0x0800
	    ,   ST_STREAM           = 0x1000
	    ,   ST_IMPORTANT        = 0x2000
	    ,   ST_PREMIUM          = 0x4000
	    ,   ST_PRIVATE          = 0x8000
	    ,   ST_TOP_GAME         = 0x10000

	    ,   ST_COMPUTER         = ST_ENGINE | ST_CENTAUR
	    ,   ST_SORTMASK         = 0x3027
        };

    /// <summary>
    /// Explicit 0 and 1, so a Side can index two-element per-player arrays directly.
    /// </summary>
    public enum Side : int
    {
        WHITE = 0
    ,   BLACK = 1
    };

    /// <summary>
    /// Sequential from 0; TCT_NUM is 8, the number of time-control kinds before it.
    /// </summary>
    public enum TCType : int
        {
            TCT_BLITZ
        ,   TCT_TOURN
        ,   TCT_TIME
        ,   TCT_FISCHER
        ,   TCT_BRONSTEIN
        ,   TCT_ADDITIONAL
        ,   TCT_TACTICS
        ,   TCT_TIME_MOVES
        ,   TCT_NUM
        };
}
