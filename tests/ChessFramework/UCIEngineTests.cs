/*
 * Runs a chess engine two ways and checks that it returns a legal best move. The first test drives
 * the engine object directly. A Listener records each reported depth and line, and completes a
 * task with the best move. The second test drives UCIHost through in-memory text pipes, as a GUI
 * would: LineReader feeds it commands and LineWriter collects its replies. Both tests check the
 * engine's move against the legal move list that IsLegal builds, and every wait is capped by the
 * shared Timeout.
 */
using System.Collections.Concurrent;
using System.Text;
using ChessFrameWork;
using ChessFrameWork.Engine;
using StandIn;
using Xunit;

namespace Tests.ChessFramework;

public class UCIEngineTests
{
    /// <summary>
    /// One cap shared by WaitAsync and WaitFor, so a stalled engine fails the test instead of
    /// hanging it.
    /// </summary>
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

    private class Listener : ChessEngineListener
    {
        /// <summary>
        /// OnInfo and OnLine lock these lists before adding, because the callbacks are not known to
        /// run on the test's thread.
        /// </summary>
        public readonly List<int> Depths = new();
        public readonly List<LWMove[]> Lines = new();
        /// <summary>
        /// RunContinuationsAsynchronously stops the awaiting test code from running inline inside
        /// the engine's OnBestMove call. TrySetResult ignores a second best move instead of
        /// throwing.
        /// </summary>
        public readonly TaskCompletionSource<LWMove> Best = new(TaskCreationOptions.RunContinuationsAsynchronously);
        public override void OnInfo(IChessEngine _sender, int _depth, int _seldepth, long _nodes, int _nps) { lock (Depths) Depths.Add(_depth); }
        public override void OnLine(IChessEngine _sender, int _depth, int _seldepth, LineEvalType _type, bool _bMateIn, int _eval, int _num, LWMove[] _arrMvs, int _cntMvs) { lock (Lines) Lines.Add(_arrMvs); }
        public override void OnBestMove(IChessEngine _sender, LWMove _mvBest, LWMove _mvPonder) => Best.TrySetResult(_mvBest);
    }

    /// <summary>
    /// Builds every candidate move for pos, keeps the legal ones and compares their text with the
    /// engine's. The comparison is by string, so the engine's move and the generated move need only
    /// print alike.
    /// </summary>
    private static bool IsLegal(ChessPosition pos, string uci)
    {
        var moves = new ChessMoveList();
        pos.CreateMoveList(moves);
        moves.FilterLegal(pos);
        // Each generated move is rebuilt as an LWMove from its from, to and promotion fields. This
        // gives it the same ToString form as the move the engine reports.
        return moves.Any(mv => new LWMove(mv.From, mv.To, mv.Prom).ToString() == uci);
    }

    [Fact]
    public async Task EngineProcessSearchesAPositionAndReportsInfoAndALegalBestMove()
    {
        const string fen = "r1bqkbnr/pppp1ppp/2n5/4p3/4P3/5N2/PPPP1PPP/RNBQKB1R w KQkq - 2 3";
        var engine = new StockfishEngineFactory().CreateEngine("stockfish");
        try
        {
            var ready = new TaskCompletionSource<bool>();
            // PrepareAsync reports through a callback that takes a bool, which becomes the task's
            // result. The assert below therefore fails if preparation reports false.
            engine.PrepareAsync(ready.SetResult);
            Assert.True(await ready.Task.WaitAsync(Timeout));
            Assert.Contains("Stockfish", engine.Name);

            var listener = new Listener();
            engine.AddListener(listener);
            // Depth 8 limits the search, which is why the depth list below must contain 8.
            engine.Go(new ChessPosition(fen), new GoCmd { Depth = 8 });
            var best = await listener.Best.Task.WaitAsync(Timeout);

            // The engine must still hold exactly the FEN it was sent, so the search did not leave
            // moves played on its position.
            Assert.Equal(fen, engine.CurrentPosition.GetFENString());
            Assert.Contains(8, listener.Depths);
            Assert.NotEmpty(listener.Lines);
            Assert.True(IsLegal(new ChessPosition(fen), best.ToString()), best.ToString());
            // Once the best move has arrived, the engine must no longer report that it is
            // calculating.
            Assert.False(engine.Calculating);
        }
        finally
        {
            // Quit runs in finally, so the engine is shut down even when an assertion above
            // throws.
            engine.Quit();
        }
    }

    /// <summary>Hands lines to the host one by one, like a GUI's pipe.</summary>
    private class LineReader : TextReader
    {
        public readonly BlockingCollection<string?> Lines = new();
        /// <summary>
        /// Take blocks until the test adds a line, so the host's read loop waits just as it would
        /// on a real pipe.
        /// </summary>
        public override string? ReadLine() => Lines.Take();
    }

    private class LineWriter : TextWriter
    {
        private readonly StringBuilder current = new();
        public readonly BlockingCollection<string> Lines = new();
        public override Encoding Encoding => Encoding.UTF8;
        /// <summary>
        /// TextWriter routes written text through Write(char). A newline completes a line, and a
        /// trailing carriage return is trimmed, so "\r\n" and "\n" endings give the same lines.
        /// </summary>
        public override void Write(char value)
        {
            if (value == '\n') { Lines.Add(current.ToString().TrimEnd('\r')); current.Clear(); }
            else current.Append(value);
        }
        /// <summary>
        /// Skips lines that don't start with prefix. Take throws OperationCanceledException once
        /// Timeout has passed.
        /// </summary>
        public string WaitFor(string prefix)
        {
            using var cts = new CancellationTokenSource(Timeout);
            while (true)
            {
                var line = Lines.Take(cts.Token);
                if (line.StartsWith(prefix))
                    return line;
            }
        }
    }

    [Fact]
    public async Task HostAnswersUciIsReadyPositionAndGo()
    {
        var engine = new StockfishEngineFactory().CreateEngine("");
        var input = new LineReader();
        var output = new LineWriter();
        // The using disposes the host when the test ends, even if an assertion fails.
        using var host = new UCIHost(engine, input, output);
        // DoUCIAsync loops on blocking ReadLine calls, so it runs on the thread pool while this
        // method feeds it input.
        var loop = Task.Run(() => host.DoUCIAsync());

        // The lines follow the UCI handshake order. "uci" is answered with id, options and uciok,
        // and "isready" with readyok. Only then are a position and a search sent.
        input.Lines.Add("uci");
        Assert.StartsWith("id name Stockfish", output.WaitFor("id name"));
        Assert.StartsWith("option name Threads type spin", output.WaitFor("option name Threads"));
        output.WaitFor("uciok");
        input.Lines.Add("isready");
        output.WaitFor("readyok");
        input.Lines.Add("position startpos moves e2e4 e7e5");
        input.Lines.Add("go depth 5");
        Assert.StartsWith("info depth 5", output.WaitFor("info depth 5"));
        // Split(' ')[1] takes the move that follows the word "bestmove".
        var best = output.WaitFor("bestmove").Split(' ')[1];
        // The same position command is parsed here to get the position the host searched, and the
        // move is checked against it.
        Assert.True(IsLegal(UCIUtil.ParsePosCmd("position startpos moves e2e4 e7e5").CurrentPosition, best), best);

        input.Lines.Add("quit");
        // "quit" must end the host loop within Timeout and leave the engine marked as quit.
        await loop.WaitAsync(Timeout);
        Assert.True(engine.Quited);
    }
}
