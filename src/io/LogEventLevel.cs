/*
 * Log levels as distinct powers of two, 1 through 64; entries record them by name.
 */
using System.Runtime.CompilerServices;

namespace galdalio.sw.libary.system.io
{
    /// <summary>
    /// ログレベル
    /// </summary>
    public enum LogEventLevel
    {
        SYSTEM = 1,
        DEBUG = 2,
        INFORMATION = 4,
        VERBOSE = 8,
        WARNING = 16,
        FATAL = 32,
        ERROR = 64
    }
}
