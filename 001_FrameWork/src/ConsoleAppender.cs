/*
 * Singleton log appender that prints the level, tag and message to the console, separated by tabs.
 */
using System;
using System.Threading.Tasks;

namespace FrameWork {
    public class ConsoleAppender : ILogAppender {

        /// <summary>
        /// Without a modifier the constructor is private, so Instance is the only way to get an
        /// appender.
        /// </summary>
        ConsoleAppender() {
        }

        private static readonly ConsoleAppender g_inst = new ConsoleAppender();
        public static ConsoleAppender Instance {
            get {
                return g_inst;
            }
        }

        public void Log(LogType _level, String _strTag, String _strMsg) {
            Console.WriteLine("{0}\t{1}\t{2}", _level, _strTag, _strMsg);
        }
        /// <summary>
        /// Writes before returning, so the returned task is already completed.
        /// </summary>
        public Task LogAsync(LogType _level, String _strTag, String _strMsg) {
            Console.WriteLine("{0}\t{1}\t{2}", _level, _strTag, _strMsg);
            return Task.FromResult(0);
        }
    }
}
