using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using Xunit;
using EmailAllLogFilesCommand = global::GalveRia.Commands.EmailAllLogFilesCommand;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// Email All Log Files zips the folder of the program's log file, which it closes for the
    /// zip. The command's view model and services are WPF types, so its compression step runs
    /// here on its own, on a log file appender as the program configures one.
    /// </summary>
    public class EmailAllLogFilesTests
    {
        [Fact]
        public void The_log_file_takes_output_again_after_the_zip_fails()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            var logFile = Path.Combine(folder, "GalveRia.log");
            var appender = new FileAppender { File = logFile, Layout = new PatternLayout("%message%newline") };
            appender.ActivateOptions();
            BasicConfigurator.Configure(appender);
            var compress = typeof(EmailAllLogFilesCommand).GetMethod("CompressFiles", BindingFlags.NonPublic | BindingFlags.Static);
            var zips = new List<string>();
            try
            {
                // Emailing twice within one second names the same zip, so the second one fails.
                var failed = false;
                for (var attempt = 0; attempt < 10 && !failed; attempt++)
                {
                    failed = Record.Exception(() => zips.Add((string)compress.Invoke(null, null))) != null;
                }

                Assert.True(failed);
                LogManager.GetLogger(typeof(EmailAllLogFilesTests)).Error("Zipping the log files failed.");

                appender.Close();
                Assert.Contains("Zipping the log files failed.", File.ReadAllText(logFile));
            }
            finally
            {
                ((Hierarchy)LogManager.GetRepository()).ResetConfiguration();
                appender.Close();
                zips.ForEach(File.Delete);
                Directory.Delete(folder, true);
            }
        }
    }
}
