/*
 * Four log message kinds, numbered from zero in order; WARN is three.
 */
namespace RestoreDispatcher
{
    public enum eLogMesssageType
    {
        DEBUG,
        INFO,
        ERROR,
        WARN
    }
}
