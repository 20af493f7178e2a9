/*
 * Singleton log appender whose methods accept log calls and drop them. LogAsync returns a
 * completed task, so awaiting callers continue at once.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace FrameWork {
    public class DebugAppender : ILogAppender {

        private DebugAppender() {
        }

        private static readonly DebugAppender g_inst = new DebugAppender();
        public static DebugAppender Instance {
            get {
                return g_inst;
            }
        }

        public void Log(LogType _level, String _strTag, String _strMsg) {
        }
        public Task LogAsync(LogType _level, String _strTag, String _strMsg) {
            return Task.FromResult(0);
        }
    }
}
