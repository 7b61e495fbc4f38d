/*
 * Adapts Prism's logging facade to log4net. Each message is written at the log4net level matching
 * its Prism category, through a logger named after this class.
 */
using log4net;
using Prism.Logging;

namespace Common.Logging
{
    public sealed class Log4NetLogger : ILoggerFacadeEx
    {
        private readonly ILog _logger = LogManager.GetLogger(typeof(Log4NetLogger));

        public void Log(string message, Category category, Priority priority)
        {
            switch (category)
            {
                case Category.Debug:
                    _logger.Debug(message);
                    break;
                // Exception entries go to log4net's Error level. The priority argument is not
                // passed on in any case.
                case Category.Exception:
                    _logger.Error(message);
                    break;
                case Category.Warn:
                    _logger.Warn(message);
                    break;
                case Category.Info:
                    _logger.Info(message);
                    break;
            }
        }

        public bool IsDebugEnabled => _logger.IsDebugEnabled;
    }
}
