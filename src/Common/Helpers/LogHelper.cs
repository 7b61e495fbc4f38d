using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;

namespace Common.Helpers
{
   /// <summary>
   /// The log4net logger of a class, and where the configured log file is written.
   /// </summary>
   public static class LogHelper
   {
      /// <summary>
      /// The logger named after the class of the calling method.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public static ILog GetLogger()
      {
         return LogManager.GetLogger(new StackFrame(1, false).GetMethod().DeclaringType);
      }

      /// <summary>
      /// The file of the root logger's first file appender, or null when the configuration names none.
      /// </summary>
      public static string TryGetLogFileLocation()
      {
         var hierarchy = LogManager.GetRepository() as Hierarchy;

         return hierarchy?.Root.Appenders.OfType<FileAppender>().FirstOrDefault()?.File;
      }
   }
}
