/*
 * Gives engine listeners an abstract base in which every IChessEngineListener event handler is
 * virtual and does nothing, so a subclass overrides only the events it handles.
 */
namespace ChessFrameWork
{
    /// <summary>
    /// Listener base whose handlers do nothing; subclasses override the events they need.
    /// </summary>
    public abstract class ChessEngineListener : IChessEngineListener
    {
        /// <summary>
        /// An override need not call the base handler, which is empty; events a subclass leaves
        /// alone are simply dropped.
        /// </summary>
        public virtual void OnReady(IChessEngine _sender) {}
        public virtual void OnBestMove(IChessEngine _sender, LWMove _mvBest, LWMove _mvPonder) {}
        public virtual void OnInfo(IChessEngine _sender, int _depth, int _seldepth, long _nodes, int _nps) {}
        public virtual void OnLine(IChessEngine _sender, int _depth, int _seldepth, LineEvalType _type, bool _bMateIn, int _eval, int _num, LWMove[] _arrMvs, int _cntMvs) {}
        public virtual void OnCurrentLine(IChessEngine _sender, LWMove[] _arrMvs, int _cntMvs) {}
        public virtual void OnCurrMove(IChessEngine _sender, int _num, LWMove _mv) {}
        public virtual void OnDebugString(IChessEngine _sender, string _strDebug) {}
        public virtual void OnErrorAtLoop(IChessEngine _sender) {}
    }
}
