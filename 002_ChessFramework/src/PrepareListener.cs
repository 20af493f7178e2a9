/*
 * Waits for the engine's first ready reply, then unregisters itself and reports true to a
 * callback. All other engine events are ignored.
 */
using System;
using FrameWork;

namespace ChessFrameWork
{
    internal class PrepareListener : IChessEngineListener
    {
        /// <summary>
        /// Callback run on ready. It may be null.
        /// </summary>
        private readonly Action<bool> m_action;

        public PrepareListener ( Action<bool> _actionOnDone)
        {
            m_action = _actionOnDone;
        }

        public void OnReady ( IChessEngine _sender )
        {
            // Removing itself first means a later readyok, such as one answering another isready,
            // no longer reaches this callback.
            _sender.RemoveListener ( this );
            m_action?.Invoke ( true );
        }

        public void OnBestMove ( IChessEngine _sender , LWMove _mvBest , LWMove _mvPonder )
        {
        }

        public void OnInfo ( IChessEngine _sender , int _depth , int _seldepth , long _nodes , int _nps )
        {
        }

        public void OnLine ( IChessEngine _sender , int _depth , int _seldepth , LineEvalType _type , bool _bMateIn , int _eval , int _num , LWMove[] _arrMvs , int _cntMvs ) {}

        public void OnCurrentLine ( IChessEngine _sender , LWMove[] _arrMvs , int _cntMvs ) {}

        public void OnCurrMove ( IChessEngine _sender , int _num , LWMove _mv )
        {
        }

        public void OnDebugString ( IChessEngine _sender , string _strDebug )
        {
        }

        public void OnErrorAtLoop ( IChessEngine _sender ) {}
    }
}
