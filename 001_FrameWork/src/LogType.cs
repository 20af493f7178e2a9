/*
 * Log severity levels with values from DEBUG 0 through ERROR 3.
 */
using System.Windows;

namespace FrameWork
{
    public enum LogType
    {
        DEBUG,
        INFO,
        WARN,
        ERROR
    }
}
