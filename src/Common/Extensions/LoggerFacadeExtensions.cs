/*
 * Shorthand methods for the Prism logger, each of which fixes the Category and Priority passed to
 * Log.
 */
using static Prism.Logging.Category;
using static Prism.Logging.Priority;

namespace Common.Extensions {
    using Prism.Logging;

    public static class LoggerFacadeExtensions {
        public static void Debug(this ILoggerFacade logger, string message) => logger.Log(message, Category.Debug, None);

        /// <summary>
        /// Errors are logged under Category.Exception with High priority.
        /// </summary>
        public static void Error(this ILoggerFacade logger, string message) => logger.Log(message, Exception, High);

        public static void Info(this ILoggerFacade logger, string message) => logger.Log(message, Category.Info, None);

        /// <summary>
        /// WarnHigh and WarnLow both use the Warn category and differ only in priority.
        /// </summary>
        public static void WarnHigh(this ILoggerFacade logger, string message) => logger.Log(message, Warn, High);

        public static void WarnLow(this ILoggerFacade logger, string message) => logger.Log(message, Warn, Low);
    }
}
