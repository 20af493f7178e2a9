/*
 * A log sink with a blocking Log and a Task-returning LogAsync, each taking level, tag and
 * message.
 */
using System.Threading.Tasks;

namespace FrameWork
{
    public interface ILogAppender
    {
        void Log(LogType _level, string _strTag, string _strMsg);

        Task LogAsync(LogType _level, string _strTag, string _strMsg);
    }
}
