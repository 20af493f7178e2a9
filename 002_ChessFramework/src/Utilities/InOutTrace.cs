using System;

namespace FrameWork.Utilities.Diagnostics
{
    /// <summary>
    /// A traced section: logs (debug) its entry on Create and its exit on Dispose.
    /// </summary>
    public class InOutTrace : IDisposable
    {
        private const string TAG = "Trace";
        private readonly string m_strText;

        private InOutTrace(string _strText)
        {
            m_strText = _strText;
            Logger.Debug(TAG, "> {0}", m_strText);
        }

        public static InOutTrace Create(string _strFmt, params object[] _args)
        {
            return new InOutTrace(string.Format(_strFmt, _args));
        }

        public void Dispose()
        {
            Logger.Debug(TAG, "< {0}", m_strText);
        }
    }
}
