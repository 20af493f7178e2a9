/*
 * Writes one command line to the engine and flushes it, doing nothing once Quit has finished.
 */
using FrameWork;

namespace ChessFrameWork
{
    public partial class UCIEngine
    {
        private void Send ( string _strCmd )
        {
            if  ( m_bQuited  )
                return;
            
            Logger.Debug ( TAG , "[TOENG] {0}" , _strCmd );
            m_wriOut.WriteLine ( _strCmd );
            m_wriOut.Flush ();
        }
    }
}
