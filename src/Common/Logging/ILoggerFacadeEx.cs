/*
 * Prism logger that also reports whether debug-level logging is on, so callers can check before
 * building debug messages.
 */
using Prism.Logging;

namespace Common.Logging
{
    public interface ILoggerFacadeEx : ILoggerFacade
    {
        bool IsDebugEnabled { get; }
    }
}
