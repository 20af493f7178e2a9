using System;
using System.Diagnostics;

namespace FrameWork.Utilities.Diagnostics
{
    /// <summary>
    /// A timed section: logs (debug) its name and the milliseconds it took on Dispose.
    /// </summary>
    public class OneShotProfiledSection : IDisposable
    {
        private const string TAG = "Profile";
        private readonly string m_strName;
        private readonly Stopwatch m_sw = Stopwatch.StartNew();

        private OneShotProfiledSection(string _strName)
        {
            m_strName = _strName;
        }

        public static OneShotProfiledSection Create(string _strName)
        {
            return new OneShotProfiledSection(_strName);
        }

        public void Dispose()
        {
            Logger.Debug(TAG, "{0}: {1} ms", m_strName, m_sw.ElapsedMilliseconds);
        }
    }
}
