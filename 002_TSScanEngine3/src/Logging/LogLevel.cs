/*
 * Log entry severity levels, numbered from 1 for INFO to 4 for UNKNOWN.
 */
namespace Logging
{
    internal enum LogLevel
    {
        INFO = 1,
        MEDIUM = 2,
        ERROR = 3,
        UNKNOWN = 4,
    }
}
