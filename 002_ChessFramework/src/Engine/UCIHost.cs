/*
 * Connects a chess engine to a line-based UCI text stream. The read loop takes the first
 * space-separated token of each input line and uses it to pick a handler from a dictionary. Each
 * handler either forwards the command to the engine or replaces the game descriptor that "go"
 * later searches. The engine reports back through the listener callbacks, each of which writes one
 * formatted line to the output and flushes it. Only the quit handler returns false, which ends the
 * loop; the host is registered as a listener while the loop runs and is removed when it ends and
 * on Dispose.
 */
using FrameWork;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ChessFrameWork.Engine
{
    public class UCIHost : IChessEngineListener, ILogAppender, IDisposable
    {
        private readonly TextReader m_rdrIn;
        private readonly TextWriter m_wriOut;
        private readonly IChessEngine m_engine;
        private GameDescriptor m_gd;
        private bool disposed;

        public UCIHost(IChessEngine _engine, TextReader _rdrIn, TextWriter _wriOut)
        {
            m_engine = _engine;

            // The synchronized wrappers serialize access, because the callbacks and the log
            // appender write to the output separately from the read loop.
            m_rdrIn = TextReader.Synchronized(_rdrIn);
            m_wriOut = TextWriter.Synchronized(_wriOut);

            // Keys are matched exactly and case-sensitively against the first token, and each
            // handler receives the whole line, not just its arguments.
            m_dctCmds = new Dictionary<string, Func<string, bool>>()
            {
                { "uci", HandleUCI },
                { "isready", HandleIsReady },
                { "stop", HandleStop },
                { "position", HandlePosition },
                { "quit", HandleQuit },
                { "ucinewgame", HandleNewGame },
                { "setoption", HandleSetOption },
                { "go", HandleGo }
            };

            // This gives "go" a position to search even if no "position" command has arrived yet.
            InitNewGame();
        }

        private bool HandleSetOption(string _arg)
        {
            SetOptionCmd cmd = UCIUtil.ParseSetOptionCmd(_arg);
            m_engine.SetOption(cmd.Name, cmd.Value);

            return true;
        }

        private bool HandleNewGame(string _arg)
        {
            m_engine.NewGame();
            return true;
        }

        private void InitNewGame()
        {
            m_gd = new GameDescriptor(new CBGame());
        }

        private bool HandlePosition(string _arg)
        {
            // The parsed descriptor replaces the previous one entirely, so the position is not
            // built up across commands.
            m_gd = UCIUtil.ParsePosCmd(_arg);
            return true;
        }

        private bool HandleStop(string _arg)
        {
            m_engine.Stop();
            return true;
        }

        private bool HandleQuit(string _arg)
        {
            m_engine.Quit();
            // Returning false is the only way a command stops the read loop.
            return false;
        }

        public void DoUCI()
        {
            m_engine.AddListener(this);

            string strLine = m_rdrIn.ReadLine();
            // A null line means the input has ended, which stops the loop without calling the
            // engine's Quit.
            while (strLine != null && HandleLine(strLine))
            {
                strLine = m_rdrIn.ReadLine();
            }

            m_engine.RemoveListener(this);
        }

        #region async
        public async Task DoUCIAsync(CancellationToken cancellationToken = default)
        {
            m_engine.AddListener(this);

            string strLine = await m_rdrIn.ReadLineAsync(cancellationToken);
            while (strLine != null && HandleLine(strLine))
            {
                strLine = await m_rdrIn.ReadLineAsync(cancellationToken);
            }

            m_engine.RemoveListener(this);
        }
        #endregion async

        private bool HandleIsReady(string cmd)
        {
            // "readyok" is not written here; it is written by OnReady once the engine calls back.
            m_engine.Prepare();
            return true;
        }

        private bool HandleUCI(string cmd)
        {
            m_wriOut.WriteLine("id name " + m_engine.Name);
            m_wriOut.WriteLine("id author " + m_engine.Author);

            foreach (string strOption in from option in m_engine.Options select UCIUtil.ToUCIString(option))
            {
                m_wriOut.WriteLine(strOption);
            }

            m_wriOut.WriteLine("uciok");
            m_wriOut.Flush();

            return true;
        }

        private bool HandleGo(string cmd)
        {
            GoCmd gocmd = UCIUtil.ParseGoCmd(cmd);
            // The search runs on whatever descriptor the most recent "position" command, or the
            // constructor, left in m_gd.
            UCIUtil.Go(m_engine, m_gd, gocmd);

            return true;
        }

        private bool HandleLine(string _strLine)
        {
            // Split always returns at least one element, so "go depth 5" yields "go", while an
            // empty line or one with a leading space yields "", which matches no key and is
            // ignored.
            string strCmd = _strLine.Split(' ').FirstOrDefault();

            Func<string, bool> fn = null;
            bool bWork;
            if (m_dctCmds.TryGetValue(strCmd, out fn))
            {
                try
                {
                    bWork = fn(_strLine);
                }
                catch (Exception e)
                {
                    // The error goes to the console, not to the protocol output, and the loop
                    // carries on.
                    Console.WriteLine(e.Message);
                    bWork = true;
                }
            }
            else
            {
                return true;
            }

            return bWork;
        }

        private readonly Dictionary<string, Func<string, bool>> m_dctCmds;

        public void OnReady(IChessEngine _sender)
        {
            m_wriOut.WriteLine("readyok");
            m_wriOut.Flush();
        }

        public void OnBestMove(IChessEngine _sender, LWMove _mvBest, LWMove _mvPonder)
        {
            m_wriOut.WriteLine(UCIUtil.ToUCIString(new BestMoveCmd { Best = _mvBest, Ponder = _mvPonder }));
            m_wriOut.Flush();
        }

        public void OnInfo(IChessEngine _sender, int _depth, int _seldepth, long _nodes, int _nps)
        {
            m_wriOut.WriteLine(UCIUtil.ToUCIString(new EngineSearchInfo { Depth = _depth, SelDepth = _seldepth, Nodes = _nodes, NPS = _nps }));
            m_wriOut.Flush();
        }

        public void OnLine(IChessEngine _sender, int _depth, int _seldepth, LineEvalType _type, bool _bMateIn, int _eval, int _num, LWMove[] _arrMvs, int _cntMvs)
        {
            // Only the first _cntMvs entries of the array are valid moves, so the range slice
            // copies just that prefix into the PV.
            m_wriOut.WriteLine(UCIUtil.ToUCIString(new EngineSearchInfo { PV = _arrMvs[.._cntMvs], Depth = _depth, SelDepth = _seldepth, MultiPV = _num, Eval = _eval, EvalType = _type }));
            m_wriOut.Flush();
        }

        public void OnCurrentLine(IChessEngine _sender, LWMove[] _arrMvs, int _cntMvs)
        {
            m_wriOut.WriteLine(UCIUtil.ToUCIString(new EngineSearchInfo { PV = _arrMvs }));
            m_wriOut.Flush();
        }

        public void OnCurrMove(IChessEngine _sender, int _num, LWMove _mv)
        {
            m_wriOut.WriteLine(UCIUtil.ToUCIString(new EngineSearchInfo { CurrMove = _mv, CurrMoveNumber = _num }));
            m_wriOut.Flush();
        }

        public void OnDebugString(IChessEngine _sender, string _strDebug)
        {
            // The "DEBUG" prefix marks free-form engine text in the output stream.
            m_wriOut.WriteLine("DEBUG " + _strDebug);
            m_wriOut.Flush();
        }

        public void OnErrorAtLoop(IChessEngine _sender)
        {
        }

        #region ILogAppender

        /// <summary>
        /// The level and tag are dropped, and every log message is sent out as a debug line.
        /// </summary>
        void ILogAppender.Log(LogType _level, string _strTag, string _strMsg)
        {
            OnDebugString(m_engine, _strMsg);
        }

        Task ILogAppender.LogAsync(LogType _level, string _strTag, string _strMsg)
        {
            // This runs on the thread pool; the synchronized writer keeps each line from
            // interleaving with other output.
            return Task.Run(() =>
            {
                ((ILogAppender)this).Log(_level, _strTag, _strMsg);
            });
        }
        #endregion ILogAppender

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated calls harmless, and disposing only detaches the listener.
            if (!disposed)
            {
                if (disposing)
                {
                    m_engine.RemoveListener(this);
                }

                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
