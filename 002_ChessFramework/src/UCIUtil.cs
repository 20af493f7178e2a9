/*
 * Converts between UCI text lines and the framework's command, info and option objects, in both
 * directions. It also adds IChessEngine extension methods. The Go and GoInfinite overloads all
 * funnel into SGo, which turns a game into a FEN plus a move list and calls the engine's Go.
 * PrepareAsync combines AddListener and Prepare through PrepareListener. The parsers split lines
 * on spaces and take a keyword's value from the token that follows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FrameWork;

namespace ChessFrameWork
{
    public static class UCIUtil
    {
        private const string TAG = nameof ( UCIUtil );

        /// <summary>
        /// The greedy name backtracks to the last ' value ', so 'setoption name Hash value 32'
        /// gives name Hash and value 32.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex g_rexSetOption1 = new System.Text.RegularExpressions.Regex ( @"^setoption\s+name\s+(?<name>.*)(\s+value\s+(?<value>.*))$" );
        /// <summary>
        /// Fallback for a setoption line with no value clause, where the name is the rest of the
        /// line.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex g_rexSetOption2 = new System.Text.RegularExpressions.Regex ( @"^setoption\s+name\s+(?<name>.*)" );
        private static readonly char[] g_arrSep = new[] { ' ' };

        /// <summary>
        /// If the engine is already prepared, the callback runs at once on the calling thread.
        /// Otherwise the listener is added before Prepare sends isready, so the readyok reply
        /// cannot arrive before anyone listens.
        /// </summary>
        public static void PrepareAsync ( this IChessEngine _eng , Action<bool> _onDone )
        {
            if  ( _eng.Prepared )
            {
                _onDone ( true );
                return;
            }

            var listener = new PrepareListener ( _onDone );
            _eng.AddListener ( listener );
            _eng.Prepare ();
        }

        public static void SGoInfinite ( IChessEngine _eng , GameDescriptor _gd )
        {
            SGo ( _eng , _gd , new GoCmd { Infinite = true } );
        }

        /// <summary>
        /// The context is calculated against the given position, which Go passes before executing
        /// the move.
        /// </summary>
        public static CBMove ToCBMove ( this LWMove _mv , ChessPosition _pos )
        {
            var mv = new CBMove ( _mv.From , _mv.To , _mv.Prom , 0 );
            mv.CalcMoveContext ( _pos );
            return mv;
        }

        /// <summary>
        /// Refuses a position without a legal move. The moves up to and including the last null
        /// move are played onto the start position and sent as a FEN, and only the later moves go
        /// out as the move list. For 10 moves with a null move at index 4, the FEN is taken after
        /// moves 0 to 4 and the list holds moves 5 to 9, five entries.
        /// </summary>
        public static void SGo ( IChessEngine _eng , GameDescriptor _gd , GoCmd _cmd )
        {
            if  ( !_gd.CurrentPosition.HasLegalMove () )
            {
                Logger.Error ( TAG , "Final position sent to engine " + _gd.CurrentPosition.GetFENString () );
                throw new Exception ( "Final position sent to engine " + _gd.CurrentPosition.GetFENString () );
            }

            ChessPosition posSt = null;
            string strPos = "";
            if  ( !_gd.StartPosition.NormalInit )
            {
                posSt = new ChessPosition ( _gd.StartPosition.Position );
            }

            int cntMoves = _gd.MoveNo;
            // Stays -1 when there is no null move, so the array below then holds all cntMoves
            // moves.
            int iLstNull = -1;
            for  ( int i = 0 ; i < cntMoves ; i++ )
            {
                if  ( _gd.GetMove ( i ).IsNullMove )
                    iLstNull = i;
            }

            var arrMoves = new LWMove[cntMoves - iLstNull - 1];
            int kMv = iLstNull + 1;
            int j = 0;

            while  ( kMv < cntMoves )
            {
                var mv = _gd.GetMove ( kMv );
                arrMoves[j] = new LWMove ( mv.From , mv.To , mv.Prom );
                kMv++;
                j++;
            }

            // A game from a non-standard start already has posSt; otherwise a default-constructed
            // position is the base.
            if  ( iLstNull >= 0 )
            {
                // compile FEN
                if  ( null == posSt )
                    posSt = new ChessPosition ();
                for  ( int i = 0 ; i <= iLstNull ; i++ )
                {
                    var ccc = _gd.GetMove ( i );
                    posSt.Execute ( ccc );
                }
            }

            // strPos stays empty for a game from the normal start with no null move, and
            // CreatePosCmd sends that as startpos.
            if  ( null != posSt )
            {
                strPos = posSt.GetFENString ();
            }

            _eng.Go ( strPos , arrMoves , arrMoves.Length , _cmd );
        }

        public static void Go ( this IChessEngine _eng , GameDescriptor _gd , GoCmd _cmd )
        {
            SGo ( _eng , _gd , _cmd );
        }

        public static void Go ( this IChessEngine _eng , ChessPosition _pos , GoCmd _cmd )
        {
            // Wraps a single position in a new GameDescriptor so it passes the same legal-move
            // check and conversion as a full game.
            SGo ( _eng , new GameDescriptor ( _pos , 1 ) , _cmd );
        }

        public static void GoInfinite ( this IChessEngine _eng , ChessPosition _pos )
        {
            SGoInfinite ( _eng , new GameDescriptor ( _pos , 1 ) );
        }

        public static void GoInfinite ( this IChessEngine _eng , GameDescriptor _gd )
        {
            SGoInfinite ( _eng , _gd );
        }

        /// <summary>
        /// Appends each move's ToString text followed by a space, so a trailing space is left.
        /// </summary>
        private static void AppendMoves ( StringBuilder _sb , LWMove[] _arrMvs , int _cntMvs )
        {
            for  ( int i = 0 ; i < _cntMvs ; i++ )
            {
                _sb.Append ( _arrMvs[i] );
                _sb.Append ( ' ' );
            }
        }

        /// <summary>
        /// Reads every token after the first. Keywords with a value consume the next token through
        /// ++i, and int.Parse throws on a non-numeric value. Tokens with no case here, such as
        /// movestogo or searchmoves, are skipped. 'go wtime 60000 btime 60000 winc 1000' sets
        /// WhiteTime 60000, BlackTime 60000 and WhiteInc 1000.
        /// </summary>
        public static GoCmd ParseGoCmd ( string _strCmd )
        {
            var cmd = new GoCmd ();

            //go ponder wtime 60000 btime 60000 winc 1000 binc 1000
            var arrParts = _strCmd.Split ( ' ' );
            for  ( var i = 1 ; i < arrParts.Length ; i++ )
            {
                switch  ( arrParts[ i ] )
                {
                    case "infinite":
                    {
                        cmd.Infinite = true;
                        break;
                    }

                    case "ponder":
                    {
                        cmd.Ponder = true;
                        break;
                    }

                    case "movetime":
                    {
                        cmd.MoveTime = int.Parse ( arrParts[ ++i ] );
                        break;
                    }

                    case "wtime":
                    {
                        cmd.WhiteTime = int.Parse ( arrParts[ ++i ] );
                        break;
                    }

                    case "btime":
                    {
                        cmd.BlackTime = int.Parse ( arrParts[ ++i ] );
                        break;
                    }

                    case "winc":
                    {
                        cmd.WhiteInc = int.Parse ( arrParts[ ++i ] );
                        break;
                    }

                    case "binc":
                    {
                        cmd.BlackInc = int.Parse ( arrParts[ ++i ] );
                        break;
                    }

                    case "depth":
                    {
                        cmd.Depth = int.Parse ( arrParts[ ++i ] );
                        break;
                    }
                }
            }

            return cmd;
        }

        /// <summary>
        /// Tries the value form first, then the name-only form, where Value comes out empty. A
        /// failed match has Length 0, so null means the line does not start with 'setoption name'.
        /// </summary>
        public static SetOptionCmd ParseSetOptionCmd ( string _strLine )
        {
            var match = g_rexSetOption1.Match ( _strLine );
            if  ( match.Length == 0 ) 
            {
                match = g_rexSetOption2.Match ( _strLine );
            }

            if  ( match.Length == 0 )
                return null;

            var cmd = new SetOptionCmd
                {
                    Name = match.Groups[ "name" ].Value ,
                    Value = match.Groups[ "value" ].Value
                };

            return cmd;
        }

        /// <summary>
        /// Skips the leading 'info' token and reads keyword and value pairs. RemoveEmptyEntries
        /// means repeated spaces do not shift positions. A value that fails TryParse leaves the
        /// field at its default. Tokens with no case, such as tbhits or time, and their values are
        /// passed over one at a time.
        /// </summary>
        public static EngineSearchInfo ParseEngineSearchInfo ( string _strLine )
        {
            // info depth 2 seldepth 2 multipv 1 score cp 523 nodes 64 nps 16000 tbhits 0 time 4 pv e2e4 e7e6
            // info depth 8 seldepth 16 score cp 13 nodes 35342 nps 1171350 currmove e2e4 currmovenumber 1
            // info depth 1 seldepth 1 multipv 1 score cp 641 nodes 26 nps 2600 tbhits 0 time 10 pv h2h3
            // info depth 2 seldepth 1 multipv 1 score cp 1113 nodes 60 nps 30000 tbhits 0 time 2 pv e2e4 a7a6
            // info depth 2 seldepth 2 multipv 4 score cp 269 nodes 69 nps 34500 tbhits 0 time 2 pv a2a3

            var arrParts = _strLine.Split ( g_arrSep , StringSplitOptions.RemoveEmptyEntries );
            var inf = new EngineSearchInfo ();

            for  ( var i = 1 ; i < arrParts.Length ; i++ )
            {
                var kmd = arrParts[i];
                switch  ( kmd )
                {
                    case "depth":
                    {
                        int iDepth;
                        if  ( !int.TryParse ( arrParts[ ++i ] , out iDepth ) )
                            break;

                        inf.Depth = iDepth;
                        break;
                    }

                    case "seldepth":
                    {
                        int iSelDepth;
                        if  ( !int.TryParse ( arrParts[ ++i ] , out iSelDepth ) )
                            break;

                        inf.SelDepth = iSelDepth;
                        break;
                    }

                    case "score":
                    {
                        // Consumes two tokens, the score kind and its number.
                        var strType = arrParts[ ++i ];
                        var strCount = arrParts[ ++i ];
                        switch  ( strType )
                        {
                            case "mate":
                            {
                                int iMateIn;
                                if  ( !int.TryParse ( strCount , out iMateIn ) )
                                    break;

                                // Folds mate scores into the eval range. 'mate 3' gives 30000 - 3
                                // = 29997 and 'mate -2' gives -30000 + 2 = -29998, so shorter
                                // mates sit further from zero.
                                inf.Eval = iMateIn > 0 ? 30000 - iMateIn : -30000 - iMateIn;
                                break;
                            }

                            case "cp":
                            {
                                int iCP;
                                if  ( !int.TryParse ( strCount , out iCP ) )
                                    break;

                                inf.Eval = iCP;
                                break;
                            }
                        }

                        break;
                    }

                    case "lowerbound":
                    {
                        inf.EvalType = LineEvalType.LowerBound;
                        break;
                    }

                    case "upperbound":
                    {
                        inf.EvalType = LineEvalType.UpperBound;
                        break;
                    }

                    case "nodes":
                    {
                        long iNodes;
                        if  ( !long.TryParse ( arrParts[ ++i ] , out iNodes ) )
                            break;

                        inf.Nodes = iNodes;
                        break;
                    }

                    case "nps":
                    {
                        int iNps;
                        if  ( !int.TryParse ( arrParts[ ++i ] , out iNps ) )
                            break;

                        inf.NPS = iNps;
                        break;
                    }

                    case "currmovenumber":
                    {
                        int iMVNum;
                        if  ( !int.TryParse ( arrParts[ ++i ] , out iMVNum ) )
                            break;

                        inf.CurrMoveNumber = iMVNum;
                        break;
                    }

                    case "currmove":
                    {
                        inf.CurrMove = LWMove.Parse ( arrParts[ ++i ] );
                        break;
                    }

                    case "multipv":
                    {
                        int iMultiPV;
                        if  ( !int.TryParse ( arrParts[ ++i ] , out iMultiPV ) )
                            break;

                        inf.MultiPV = iMultiPV;
                        break;
                    }

                    // Takes moves until the line ends or LWMove.Parse reports a token invalid.
                    // Stepping i back lets the outer increment land on that token again, so it is
                    // handled as a keyword. 'pv e2e4 e7e6 nodes 64' gives two moves and still
                    // reads nodes.
                    case "pv":
                    {
                        var arrMvs = new List<LWMove> ();
                        i ++;
                        while  ( i < arrParts.Length )
                        {
                            var mv = LWMove.Parse ( arrParts[ i ] );
                            if  ( !mv.Valid )
                            {
                                i--;
                                break;
                            }

                            arrMvs.Add ( mv );

                            i ++;
                        }

                        inf.PV = arrMvs.ToArray ();
                        break;
                    }

                    // Everything after 'string' becomes the debug text, rejoined with single
                    // spaces, which ends the parse.
                    case "string":
                    {
                        var strBuild = new StringBuilder ();
                        i ++;

                        while  ( i < arrParts.Length )
                        {
                            if  ( strBuild.Length > 0 )
                                strBuild.Append ( ' ' );

                            strBuild.Append ( arrParts[ i ] );
                            i ++;
                        }

                        inf.DebugString = strBuild.ToString ();
                        break;
                    }
                }
            }

            return inf;
        }

        /// <summary>
        /// Writes each counter only when positive and multipv when not negative. The score is
        /// written only together with a non-empty PV, and each part ends with a space.
        /// </summary>
        public static string ToUCIString ( this EngineSearchInfo _nfoSearch )
        {
            var str = new StringBuilder ();
            str.Append ( "info " );

            if  ( _nfoSearch.Depth > 0 )
            {
                str.Append ( $"depth {_nfoSearch.Depth} " );
            }

            if  ( _nfoSearch.SelDepth > 0 )
            {
                str.Append ( $"seldepth {_nfoSearch.SelDepth} " );
            }

            if  ( _nfoSearch.Nodes > 0 )
            {
                str.Append ( $"nodes {_nfoSearch.Nodes} " );
            }

            if  ( _nfoSearch.NPS > 0 )
            {
                str.Append ( $"nps {_nfoSearch.NPS} " );
            }

            if  ( _nfoSearch.MultiPV >= 0 )
            {
                str.Append ( $"multipv {_nfoSearch.MultiPV} " );
            }

            if ( _nfoSearch.EvalType != LineEvalType.Exact )
            {
                // The lower-cased enum name gives lowerbound or upperbound for the values the
                // parser sets.
                str.Append ( $"{_nfoSearch.EvalType.ToString().ToLowerInvariant()} " );
            }

            if  ( _nfoSearch.CurrMoveNumber > 0 )
            {
                str.Append ( $"currmovenumber {_nfoSearch.CurrMoveNumber} currmove {_nfoSearch.CurrMove} " );
            }

            if  ( null != _nfoSearch.PV && _nfoSearch.PV.Any () )
            {
                str.AppendFormat ( "score " );
                var iVal = _nfoSearch.Eval;
                var iMoveToMate = EngineEvalConst.GetMovesToMate ( iVal );
                

                // A result other than -1 is written as a mate distance, negated for a negative
                // eval. Any other eval is written as centipawns.
                if  ( iMoveToMate != -1 )
                {
                    if  ( iVal < 0 )
                        iMoveToMate = -iMoveToMate;

                    str.Append ( $"mate {iMoveToMate} " );
                }
                else
                {
                    str.Append ( $"cp {iVal} " );
                }

                str.Append ( "pv " );
                foreach ( var mv in _nfoSearch.PV )
                {
                    str.Append ( $"{mv} " );
                }
            }

            if  ( !string.IsNullOrEmpty ( _nfoSearch.DebugString ) )
            {
                str.Append ( $"string {_nfoSearch.DebugString}" );
            }

            return str.ToString ();
        }

        public static string ToUCIString ( this BestMoveCmd _cmd )
        {
            //bestmove e2e4 ponder e7e5
            var sb = new StringBuilder ();
            sb.Append ( $"bestmove {_cmd.Best}" );
            // The ponder move is added only when it is valid, so the line is 'bestmove e2e4 ponder
            // e7e5' or just 'bestmove e2e4'.
            if  ( _cmd.Ponder.Valid )
            {
                sb.Append ( $" ponder {_cmd.Ponder}" );
            }

            return sb.ToString ();
        }

        /// <summary>
        /// Writes each limit only when it is positive and leaves a trailing space. ParseGoCmd reads
        /// most of these keywords back, but not movestogo, mate or searchmoves.
        /// </summary>
        public static string ToUCIString ( this GoCmd _cmd )
        {
            var        sb = new StringBuilder ();

            //go ponder wtime 60000 btime 60000 winc 1000 binc 1000
            sb.Append ( "go " );
            if  ( _cmd.Infinite )
            {
                sb.Append ( "infinite " );
            }

            if  ( _cmd.Ponder )
            {
                sb.Append ( "ponder " );
            }

            if  ( _cmd.MoveTime > 0 )
            {
                sb.Append ( $"movetime {_cmd.MoveTime} " );
            }

            if  ( _cmd.WhiteTime > 0 )
            {
                sb.Append ( $"wtime {_cmd.WhiteTime} " );
            }

            if  ( _cmd.BlackTime > 0 )
            {
                sb.Append ( $"btime {_cmd.BlackTime} " );
            }

            if  ( _cmd.WhiteInc > 0 )
            {
                sb.Append ( $"winc {_cmd.WhiteInc} " );
            }

            if  ( _cmd.BlackInc > 0 )
            {
                sb.Append ( $"binc {_cmd.BlackInc} " );
            }

            if  ( _cmd.MovesToGo > 0 )
            {
                sb.Append ( $"movestogo {_cmd.MovesToGo} " );
            }

            if  ( _cmd.MateIn > 0 )
            {
                sb.Append ( $"mate {_cmd.MateIn} " );
            }

            if  ( _cmd.Depth > 0 )
            {
                sb.Append ( $"depth {_cmd.Depth} " );
            }

            if  ( _cmd.HasRestrict )
            {
                sb.Append ( "searchmoves " );
                AppendMoves ( sb , _cmd.RestrictedMoves , _cmd.CountRestricted );
            }

            return sb.ToString ();
        }

        /// <summary>
        /// Writes the type as the lower-cased enum name and each of default, min and max only when
        /// non-null. HandleOption sets Min and Max to null for string options.
        /// </summary>
        public static string ToUCIString ( this OptionMetaData option )
        {
            var sb = new StringBuilder ();
            sb.Append ( "option " );
            sb.Append ( $"name {option.Name} " );
            sb.Append ( $"type {option.Type.ToString().ToLower()} " );

            if  ( option.Default != null )
            {
                sb.Append ( $"default {option.Default} " );
            }

            if  ( option.Min != null )
            {
                sb.Append ( $"min {option.Min} " );
            }

            if  ( option.Max != null )
            {
                sb.Append ( $"max {option.Max}" );
            }

            return sb.ToString ();
        }

        /// <summary>
        /// Token 1 is either startpos or fen. For fen, the tokens from index 2 up to 'moves' or the
        /// line end are rejoined as the FEN. Moves after 'moves' are played in order. In 'position
        /// startpos moves e2e4 e7e5', 'moves' is at index 2 and the tokens at 3 and 4 are played.
        /// </summary>
        public static GameDescriptor ParsePosCmd ( string _strCmd )
        {
            //position startpos moves a2a4 b7b5 h2h4 b5b4 c2c4
            //	position fen 8/8/3n1N1k/6Pp/7P/P7/1K1NP1P1/3R1B2 w - - 2 35
            //position fen 3B2R1/8/7p/7b/3n1n2/7k/7N/5K2 b - - 2 40

            var arrParts = _strCmd.Split ( new[] { ' ' } , StringSplitOptions.RemoveEmptyEntries ).ToList ();
            var iStart = arrParts.IndexOf ( "moves" );
            if  ( iStart < 0 )
            {
                // Without a moves keyword, the FEN runs to the end and the move loop below starts
                // past the end.
                iStart = arrParts.Count;
            }

            GameDescriptor gd;
            if  ( arrParts[ 1 ] == "startpos" )
            {
                gd = new GameDescriptor ( new ChessPosition () , 1 );
                gd.StartPosition.NormalInit = true;
            }
            else
            {
                var strFen = arrParts[ 2 ];
                for  ( int i = 3 ; i < iStart && i < arrParts.Count ; i++ )
                {
                    strFen += ' ' + arrParts[ i ];
                }

                gd = new GameDescriptor ( new ChessPosition ( strFen ) , 1 );
            }

            for  ( int i = iStart + 1 ; i < arrParts.Count ; i++ )
            {
                var mv = LWMove.Parse ( arrParts[i] );
                gd.MakeMove ( new CBMove ( mv.From , mv.To , mv.Prom , 0 ) );
            }

            return gd;
        }

        /// <summary>
        /// An empty FEN keeps the game's default start. Otherwise the FEN becomes the start
        /// position and SetInit is called. At most _cntMvs moves are played, never more than the
        /// array holds.
        /// </summary>
        public static GameDescriptor GetGameDescriptor ( string _strFEN , LWMove[] _arrMoves , int _cntMvs )
        {
            var gd = new GameDescriptor ( new CBGame () );
            if ( !string.IsNullOrEmpty ( _strFEN ) )
            {
                var pos = new ChessPosition ( _strFEN );
                gd.Game.Moves.SetStartPosition ( pos );
                gd.SetInit ();
            }

            if  ( null != _arrMoves )
            {
                for ( var i=0; i < _cntMvs && i < _arrMoves.Length; i ++ )
                {
                    var mv = _arrMoves[ i ];
                    gd.MakeMove ( new CBMove ( mv.From , mv.To , mv.Prom , 0 ) );
                }
            }

            return gd;
        }

        /// <summary>
        /// An empty FEN is sent as startpos, and the moves clause appears only for at least one
        /// move. With no FEN and two moves, the result is 'position startpos moves ' followed by
        /// each move's text and a space.
        /// </summary>
        public static string CreatePosCmd ( string _strFEN , LWMove[] _arrMvs , int _cntMvs )
        {
            var sb = new StringBuilder ();
            sb.Append ( "position " );
            if ( string.IsNullOrEmpty ( _strFEN ) )
            {
                sb.Append ( "startpos " );
            }
            else
            {
                sb.Append ( "fen " );
                sb.Append ( _strFEN );
                sb.Append ( ' ' );
            }

            if  ( null != _arrMvs && _cntMvs > 0 )
            {
                sb.Append ( "moves " );
                AppendMoves ( sb , _arrMvs , _cntMvs );
            }

            return sb.ToString ();
        }

        /// <summary>
        /// Token 1 is the best move. A ponder move is read only when the line has exactly four
        /// tokens, as in 'bestmove e2e4 ponder e7e5'; otherwise Ponder keeps its default.
        /// </summary>
        public static BestMoveCmd ParseBestMove ( string _strCmd )
        {
            var arrParts = _strCmd.Split ( ' ' );
            var cmd = new BestMoveCmd
                {
                    Best = LWMove.Parse ( arrParts[1] )
                };

            if  ( arrParts.Length == 4 )
            {
                cmd.Ponder = LWMove.Parse ( arrParts[3] );
            }

            return cmd;
        }

        /// <summary>
        /// Accepts the option as an int, the form SetMultiPV and parsed spin defaults take in
        /// UCIEngine, or as a numeric string. Anything else, including an unknown option, gives 1.
        /// </summary>
        public static int GetMultiPV ( this IChessEngine _eng )
        {
            var value = _eng.GetOption ( "MultiPV" );
            if  ( value is int )
                return (int)value;

            if  ( value is string str )
            {
                if  ( int.TryParse ( str , out var iVal ) )
                    return iVal;
            }

            return 1;
        }

        /// <summary>
        /// The counterpart of GetMultiPV: sets the engine's "MultiPV" option.
        /// </summary>
        public static void SetMultiPV ( this IChessEngine _eng , int _cntLines )
        {
            // With UCIEngine the int is remembered as given, so GetMultiPV returns it through the
            // int branch.
            _eng.SetOption ( "MultiPV" , _cntLines );
        }
    }
}
