/*
 * Drives an external UCI chess engine over a pair of streams. A subclass runs Init to send uci and
 * read the id and option lines until uciok. Prepare then starts a background thread that reads
 * every later line and turns readyok, bestmove and info replies into listener callbacks. Those
 * callbacks go through the synchronization context when one is given, or run inline on that thread
 * otherwise. Go sends position and go, and a second Go is refused until the bestmove reply has
 * been handled. Quit sends quit, waits for the reader thread and closes both streams.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using FrameWork;

namespace ChessFrameWork
{
    public abstract partial class UCIEngine : IChessEngine
    {
        private readonly TextWriter m_wriOut;
        private readonly TextReader m_rdrIn;

        private string m_strEngineName;
        private string m_strAuthor;
        private Thread m_thrReader;
        private readonly SynchronizationContext m_ctxSync;
        private bool m_bReady;
        /// <summary>
        /// Set by Quit before sending quit, so the reader loop ending afterwards is not reported to
        /// listeners as an error.
        /// </summary>
        private bool m_bQuitSent;
        private const string TAG = nameof ( UCIEngine );

        /// <summary>
        /// Matches only the name and type. The other clauses are pulled out by the four patterns
        /// below, each stopping at another keyword or the line end, so their order on the line does
        /// not matter.
        /// </summary>
        private static readonly Regex g_regOption = new Regex ( "option name (?<name>.*) type (?<type>(check|spin|combo|button|string|path))" );
        /// <summary>
        /// Values are matched lazily up to the next keyword. For 'option name Hash type spin
        /// default 16 min 1 max 1024' this gives default 16, min 1 and max 1024.
        /// </summary>
        private static readonly Regex g_regDefault = new Regex ( @"default (?<default>.+?)((\s+(min|max|var))|$)" );
        private static readonly Regex g_regMin = new Regex ( @"min (?<min>.+?)((\s+(default|max|var))|$)" );
        private static readonly Regex g_regMax = new Regex ( @"max (?<max>.+?)((\s+(min|default|var))|$)" );
        /// <summary>
        /// Captures every ' var X' clause in a row. For 'default Normal var Solid var Normal var
        /// Risky' the captures trim to Solid, Normal and Risky.
        /// </summary>
        private static readonly Regex g_regVars = new Regex ( @"( var(?<var>.+?))+((\s+(min|max|default))|$)" );


        private readonly IChessEngineMeta m_meta;
        /// <summary>
        /// True from Go until the posted bestmove handler runs.
        /// </summary>
        private bool m_bCalculating;
        /// <summary>
        /// Set at the end of Quit, after the streams are closed, so Send writes nothing afterwards.
        /// </summary>
        private bool m_bQuited;

        public abstract void ForceQuit ();

        public SynchronizationContext SynchronizationContext => m_ctxSync;

        private readonly List<OptionMetaData> m_lstOptions = new List<OptionMetaData> ();
        /// <summary>
        /// Values passed to SetOption, keyed by lower-cased name so GetOption can find them
        /// regardless of case.
        /// </summary>
        private readonly Dictionary<string , object> m_dctSetOptions = new Dictionary<string , object> ();
        /// <summary>
        /// Always notified from a ToArray snapshot, so a callback may add or remove listeners
        /// without breaking the loop.
        /// </summary>
        private readonly List<IChessEngineListener> m_lstLstnr = new List<IChessEngineListener> (); 
        private readonly Stopwatch watch = new Stopwatch ();

        protected UCIEngine (
            IChessEngineMeta _meta ,
            Stream _stmIn , 
            Stream _stmOut , 
            SynchronizationContext _ctxSync
        )
        {
            // Input is decoded with Dummy1252.Instance. The Synchronized wrappers serialize each
            // single read or write call between the reader thread and callers' threads.
            m_rdrIn = TextReader.Synchronized ( new StreamReader ( _stmIn , Dummy1252.Instance ) );
            m_wriOut = TextWriter.Synchronized ( new StreamWriter ( _stmOut ) );
            m_ctxSync = _ctxSync;
            m_meta = _meta;
        }

        public void Stop ()
        {
            Send ( "stop" );
        }

        public void PonderHit ()
        {
            Send ( "ponderhit" );
        }

        public void Quit ()
        {
            Console.WriteLine ( "quit" );
            m_bQuitSent = true;
            Send ( "quit" );

            // Waits until the reader thread has seen bye or end of stream before the streams are
            // closed under it. If Prepare was never called, there is no thread and this is
            // skipped.
            m_thrReader?.Join ();
            m_rdrIn.Close ();
            m_wriOut.Close ();
            // Set last so that the quit command above is still written by Send.
            m_bQuited = true;
        }

        public void NewGame ()
        {
            Send ( "ucinewgame" );
        }

        /// <summary>
        /// Starts the reader thread only on the first call. Each call sends isready, and the
        /// readyok reply raises OnReady on every listener.
        /// </summary>
        public void Prepare ()
        {
            if  ( null == m_thrReader )
            {
                m_thrReader = new Thread ( DoLoop );
                m_thrReader.Start ();
            }

            Send ( "isready" );
        }

        /// <summary>
        /// Synchronous handshake that sends uci and consumes lines until uciok. It reads the same
        /// reader as DoLoop, so it has to run before Prepare starts the reader thread; otherwise
        /// the two would split the lines between them.
        /// </summary>
        protected void Init ()
        {
            Send ( "uci" );

            string strIn;
            do
            {
                strIn = m_rdrIn.ReadLine ();
            }
            while ( Init ( strIn ) );
        }

        /// <summary>
        /// Returns false only for uciok, which ends the loop in Init. 'id name' and 'id author'
        /// lines are stored without the prefix, so 'id name Engine X 2' stores 'Engine X 2'. Option
        /// lines go to HandleOption, and anything else is skipped.
        /// </summary>
        private bool Init ( string _strIn )
        {
            var strParts = _strIn.Split ( ' ' );
            var strStart = strParts[0]; 
            switch  ( strStart )
            {
                case "uciok":
                {
                    return false;
                }

                case "id":
                {
                    switch  ( strParts[1] )
                    {
                        case "name":
                        {
                            m_strEngineName = _strIn.Replace ( "id name" , "" ).Trim ();
                            break;
                        }

                        case "author":
                        {
                            m_strAuthor = _strIn.Replace ( "id author" , "" ).Trim ();
                            break;
                        }
                    }

                    break;
                }

                case "option":
                {
                    return HandleOption ( _strIn );
                }
            }

            return true;
        }

        /// <summary>
        /// Adds one OptionMetaData per matching option line and always returns true so Init keeps
        /// reading. Values start as the raw strings, empty when a clause is absent, and are
        /// converted by type below.
        /// </summary>
        private bool HandleOption ( string _strIn )
        {
            var regMatch = g_regOption.Match ( _strIn );
            if  ( !regMatch.Success )
                return true;

            var strName = regMatch.Groups[ "name" ].Value;
            var strType = regMatch.Groups[ "type" ].Value;
            var regDefault = g_regDefault.Match ( _strIn );
            var strDef = regDefault.Success ? regDefault.Groups[ "default" ].Value : "";
            var regMin = g_regMin.Match ( _strIn );
            var strMin = regMin.Success ? regMin.Groups[ "min" ].Value : "";
            var regMax = g_regMax.Match ( _strIn );
            var strMax = regMax.Success ? regMax.Groups[ "max" ].Value : "";

            var tyOption = OptionType.STRING;
            Enum.TryParse ( strType , true , out tyOption );
            object oMin = strMin , oMax = strMax , oDef = strDef;
            switch  ( tyOption )
            {
                // Spin options get int Min, Max and Default. For 'default 16 min 1 max 1024' these
                // are 16, 1 and 1024.
                case OptionType.SPIN:
                {
                    int iVal = int.MinValue;
                    int.TryParse ( strMin , out iVal );
                    oMin = iVal;

                    iVal = int.MaxValue;
                    int.TryParse ( strMax , out iVal );
                    oMax = iVal;

                    iVal = 0;
                    int.TryParse ( strDef , out iVal );
                    oDef = iVal;
                    break;
                }

                case OptionType.CHECK:
                {
                    var boolDef = false;
                    // bool.TryParse accepts true and false in any case.
                    bool.TryParse ( strDef , out boolDef );
                    oDef = boolDef;
                    break;
                }

                case OptionType.STRING:
                {
                    // Null Min and Max are left out when ToUCIString writes the option back.
                    oMin = null;
                    oMax = null;
                    break;
                }
            }

            // Select holds the var choices in line order, or is empty when there is no var clause.
            var lstVars = new List<string> ();
            var regVar = g_regVars.Match ( _strIn );
            if  ( regVar.Success )
            {
                foreach ( var capVar in regVar.Groups[ "var" ].Captures )
                {
                    var strVar = capVar.ToString ().Trim ();
                    lstVars.Add ( strVar );
                }
            }

            var meta = new OptionMetaData
                {
                    Name = strName ,
                    Type = tyOption ,
                    Max = oMax ,
                    Min = oMin ,
                    Default = oDef ,
                    Select = lstVars.Cast<object>().ToArray ()
                };

            m_lstOptions.Add ( meta );
            return true;
        }

        /// <summary>
        /// Prefers the name read in the uci handshake and falls back to the meta data when none was
        /// read. Author below works the same way.
        /// </summary>
        public string Name
        {
            get
            {
                var strName = m_strEngineName;
                if  ( string.IsNullOrEmpty ( strName ) )
                {
                    strName = m_meta.Name;
                }

                return strName;
            }
        }

        public string Author
        {
            get
            {
                var strAuthor = m_strAuthor;
                if  ( string.IsNullOrEmpty ( strAuthor ) )
                {
                    strAuthor = m_meta.Author;
                }

                return strAuthor;
            }
        }

        /// <summary>
        /// Body of the reader thread. It handles lines until end of stream, a bye line, or an
        /// exception from a handler. Unless quit was sent, every non-null listener then gets
        /// OnErrorAtLoop, called directly on this thread rather than through Post.
        /// </summary>
        private void DoLoop ()
        {
            while ( true )
            {
                var strLine = m_rdrIn.ReadLine ();

                try
                {
                    if  ( !HandleLine ( strLine ) )
                        break;
                }
                catch ( Exception )
                {
                    break;
                }
            }

            if  ( !m_bQuitSent )
            {
                m_lstLstnr.ToArray ().ToList ().ForEach ( _l =>
                    {
                        if  ( null != _l )
                        {
                            _l.OnErrorAtLoop ( this );
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Returns false to stop DoLoop on end of stream or bye. Dispatch uses the first
        /// space-separated token, and replies other than readyok, bestmove and info are ignored.
        /// </summary>
        private bool HandleLine ( string _strLine )
        {
            if  ( null == _strLine )
                return false; // EOS

            if  ( _strLine.Length == 0 )
                return true; // empty line, just in case ...
                
            Logger.Debug ( TAG , "[FROM ENG] " + _strLine );

            var strCmd = _strLine.Split ( ' ' )[0];
            switch  ( strCmd )
            {
                case "bye":
                {
                    return false;
                }

                case "readyok":
                {
                    PostReady ();
                    return true;
                }
                
                case "bestmove":
                {
                    PostBestMove ( _strLine );
                    return true;
                }

                case "info": 
                {
                    PostInfo ( _strLine );
                    return true;
                }
            }

            return true;
        }

        /// <summary>
        /// Parses on the reader thread and raises the callbacks inside Post. Each callback fires
        /// only when its check below passes. For fields the line did not set, those checks see
        /// whatever defaults EngineSearchInfo gives.
        /// </summary>
        private void PostInfo ( string _strLine )
        {
            var nfoData = UCIUtil.ParseEngineSearchInfo ( _strLine );
            Post ( () =>
                {
                    if  ( !m_lstLstnr.Any () )
                        return;

                    var lstLstnr = m_lstLstnr.ToArray ().ToList ();

                    if  ( nfoData.CurrMoveNumber >= 0 )
                    {
                        lstLstnr.ForEach (
                            _l =>
                            {
                                _l.OnCurrMove (
                                    this ,
                                    nfoData.CurrMoveNumber , nfoData.CurrMove
                                );
                            }
                        );
                    }

                    if  ( nfoData.Depth >= 0 )
                    {
                        lstLstnr.ForEach (
                            _l =>
                            {
                                _l.OnInfo (
                                    this ,
                                    nfoData.Depth ,
                                    nfoData.SelDepth ,
                                    nfoData.Nodes ,
                                    nfoData.NPS
                                );
                            }
                        );
                    }

                    if  ( null != nfoData.PV && nfoData.PV.Any () )
                    {
                        lstLstnr.ForEach (
                            _l =>
                            {
                                // The mate flag relies on the parser's encoding. 'mate 3' becomes
                                // 29997 and 'mate -2' becomes -29998, both beyond 20000, while 'cp
                                // 523' stays 523 and gives false.
                                _l.OnLine (
                                    this ,
                                    nfoData.Depth ,
                                    nfoData.SelDepth ,
                                    nfoData.EvalType ,
                                    Math.Abs ( nfoData.Eval ) > 20000 ,
                                    nfoData.Eval ,
                                    nfoData.MultiPV , 
                                    nfoData.PV ,
                                    nfoData.PV.Length 
                                    );
                            }
                        );
                    }

                    if  ( !string.IsNullOrEmpty ( nfoData.DebugString ) )
                    {
                        lstLstnr.ForEach (
                            _l =>
                            {
                                _l.OnDebugString (
                                    this ,
                                    nfoData.DebugString
                                );
                            }
                        );
                    }
                }
            );
        }

        /// <summary>
        /// m_bCalculating is cleared inside the posted action, even with no listeners. With a
        /// synchronization context, Go therefore stays blocked until that action has run on the
        /// context.
        /// </summary>
        private void PostBestMove ( string _strLine )
        {
            var nfoBest = UCIUtil.ParseBestMove ( _strLine );
            Post (
                () =>
                {
                    m_bCalculating = false;
                    if  ( !m_lstLstnr.Any () )
                        return;

                    foreach ( var lstnr in m_lstLstnr.ToArray () )
                    {
                        lstnr.OnBestMove (
                            this ,
                            nfoBest.Best ,
                            nfoBest.Ponder
                        );
                    }
                }
            );
        }

        /// <summary>
        /// With a synchronization context the action is queued on it. Without one it runs at once
        /// on the calling thread, which for engine replies is the reader thread.
        /// </summary>
        private void Post ( Action _fnDo )
        {
            if  ( null != m_ctxSync )
            {
                m_ctxSync.Post ( _ => _fnDo () , null );
            }
            else
            {
                _fnDo ();
            }
        }

        /// <summary>
        /// Marks the engine prepared and raises OnReady. The array copy lets PrepareListener remove
        /// itself during the loop.
        /// </summary>
        private void PostReady ()
        {
            Post ( 
                () =>
                {
                    m_bReady = true;
                    if  ( m_lstLstnr.Any () )
                    {
                        foreach ( var lstnr in m_lstLstnr.ToArray () )
                        {
                            lstnr.OnReady ( this );
                        }
                    }
                }
            );
        }

        public OptionMetaData[] Options => m_lstOptions.ToArray ();

        /// <summary>
        /// A non-null value is sent as 'setoption name N value V' using the value's ToString and is
        /// remembered for GetOption. Null sends the name alone and remembers nothing.
        /// </summary>
        public void SetOption ( string _strName , object _oVal )
        {
            if  ( _oVal != null )
            {
                Send ( $"setoption name {_strName} value {_oVal}" );
                m_dctSetOptions[ _strName.ToLowerInvariant () ] = _oVal;
            }
            else
            {
                Send ( "setoption name " + _strName );
            }
        }

        /// <summary>
        /// Returns the last value set through SetOption, else the default parsed in the handshake,
        /// else null; both lookups ignore case. After SetOption("MultiPV", 3), GetOption("multipv")
        /// returns 3.
        /// </summary>
        public object GetOption ( string _strName )
        {
            _strName = _strName.ToLowerInvariant ();
            object oVal = null;
            if  ( m_dctSetOptions.TryGetValue ( _strName , out oVal ) )
            {
                return oVal;
            }

            var metaVal = m_lstOptions.FirstOrDefault ( _oMeta => _oMeta.Name.Equals ( _strName , StringComparison.InvariantCultureIgnoreCase ) );
            return metaVal?.Default;
        }

        /// <summary>
        /// Throws while a previous search has not delivered its bestmove. The moves are replayed
        /// onto the FEN position, or the start position when the FEN is null or empty, to set
        /// CurrentPosition. Then the position and go commands are sent and the stopwatch restarts.
        /// </summary>
        public void Go ( string _strFEN , LWMove[] _arrMvs , int _cntMvs , GoCmd _cmd )
        {
            if ( m_bCalculating )
            {
                Logger.Error ( TAG , "State Error: go before best move" );
                throw new Exception ( "State Error: go before best move" );
            }

            var pos = new ChessPosition ( _strFEN );
            if ( string.IsNullOrEmpty ( _strFEN ) )
            {
                pos = ChessPosition.StartPosition;
            }

            foreach ( var mv in _arrMvs.Take ( _cntMvs ) )
            {
                pos.Execute ( mv.ToCBMove(pos) );
            }

            CurrentPosition = pos;
            
            // Raised before the commands go out, so a fast bestmove reply cannot be handled before
            // the flag is set and leave it stuck true.
            m_bCalculating = true;
            var strPosCmd = UCIUtil.CreatePosCmd ( _strFEN, _arrMvs , _cntMvs );
            var strGoCmd = UCIUtil.ToUCIString ( _cmd );

            Send ( strPosCmd );
            Send ( strGoCmd );

            watch.Restart ();
        }

        public bool Prepared => m_bReady;
        public bool Calculating => m_bCalculating;
        public bool Quited => m_bQuited;
        public IChessEngineMeta Meta => m_meta;
        public void AddListener ( IChessEngineListener _lstnr )
        {
            m_lstLstnr.Add ( _lstnr );
        }

        public void RemoveListener ( IChessEngineListener _lstnr )
        {
            m_lstLstnr.Remove ( _lstnr );
        }

        public bool Debug { get; set; }

        public ChessPosition CurrentPosition { get; private set; }

        /// <summary>
        /// Counts from the last Go and keeps running after bestmove, since nothing here stops the
        /// stopwatch.
        /// </summary>
        public long CalculatingMilliseconds => watch.ElapsedMilliseconds;
    }
}
