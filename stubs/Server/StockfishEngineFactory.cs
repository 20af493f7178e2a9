// Stand-in for the worker host's engine installation: nothing in the five parts implements IChessEngineFactory or
// IChessEngineMeta. It maps an engine name to an executable (default `stockfish`, found on PATH or in /usr/games) and
// starts it through 002's ProcessUCIEngine. As the installation it owns the engine processes: a worker host makes one
// per job, it attaches the job's analysis cache listener to the engines it hands out and kills them when disposed.
using ChessFramework;
using ChessFrameWork;

namespace StandIn;

public class StockfishEngineFactory : IChessEngineFactory, IChessEngineMeta, IDisposable
{
    private readonly IReadOnlyDictionary<string, string> executables;
    private readonly IChessEngineListener? listener;
    private readonly List<IChessEngine> engines = new();

    /// <param name="executables">engine name -> executable; names not listed start `stockfish`</param>
    /// <param name="listener">attached to every engine handed out (the worker's AnalysisCacheEngineListener)</param>
    public StockfishEngineFactory(IReadOnlyDictionary<string, string>? executables = null, IChessEngineListener? listener = null)
    {
        this.executables = executables ?? new Dictionary<string, string>();
        this.listener = listener;
    }

    public IChessEngine CreateEngine(CreateEngineOptions createEngineOptions)
    {
        var name = createEngineOptions?.EngineName ?? "";
        var exe = executables.TryGetValue(name, out var path) ? path : "stockfish";
        // No synchronization context: a worker has no UI thread, callbacks run on the engine's reader thread.
        var engine = ProcessUCIEngine.LoadEngine(this, FindExecutable(exe), false, "");
        // The engine reads its output only once prepared, and the jobs search at once: it is handed out ready.
        var ready = new TaskCompletionSource<bool>();
        engine.PrepareAsync(ok => ready.TrySetResult(ok));
        ready.Task.Wait(TimeSpan.FromSeconds(30));
        if (listener != null)
            engine.AddListener(listener);
        lock (engines)
            engines.Add(engine);
        return engine;
    }

    /// <summary>Kills the engine processes it started.</summary>
    public void Dispose()
    {
        lock (engines)
            engines.ForEach(engine => engine.ForceQuit());
    }

    private static string FindExecutable(string exe)
    {
        if (Path.IsPathRooted(exe))
            return exe;
        var dirs = (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator).Append("/usr/games");
        return dirs.Select(dir => Path.Combine(dir, exe)).FirstOrDefault(File.Exists) ?? exe;
    }

    public IAsyncResult BeginFactory(AsyncCallback _cb, object _ctx)
    {
        var task = Task.Factory.StartNew(_ => CreateEngine(Name), _ctx);
        if (_cb != null)
            task.ContinueWith(t => _cb(t));
        return task;
    }

    public IChessEngine EndFactory(IAsyncResult _ar) => ((Task<IChessEngine>)_ar).Result;

    public string Name => "stockfish";
    public string Author => "";
    public string Description => "UCI engine started from its executable";
    public object Art => null;
    public string ID => Name;
    public string GlobalID => Name;
    public string Url => "";
    public string License => "";
}
