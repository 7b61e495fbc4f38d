/*
 * Adapts Prism's logging facade to NLog. Each message is prefixed with its priority and written at
 * the NLog level that matches its Prism category.
 */
using NLog;
using Prism.Logging;

namespace Common.Logging
{
    public sealed class NLogLogger : ILoggerFacadeEx
    {
        private readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        public void Log(string message, Category category, Priority priority)
        {
            // For example, priority High and message "Saved" give "High: Saved".
            var formattedMessage = string.Format("{0}: {1}", priority, message);

            switch (category)
            {
                case Category.Debug:
                    _logger.Debug(formattedMessage);
                    break;
                // The Exception category maps to NLog's Error level.
                case Category.Exception:
                    _logger.Error(formattedMessage);
                    break;
                case Category.Warn:
                    _logger.Warn(formattedMessage);
                    break;
                case Category.Info:
                    _logger.Info(formattedMessage);
                    break;
            }
        }

        public bool IsDebugEnabled => _logger.IsDebugEnabled;
    }
}
