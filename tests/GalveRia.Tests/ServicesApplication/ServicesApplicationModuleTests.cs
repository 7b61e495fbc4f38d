/*
 * Runs ServicesApplicationModule against a real Unity container with a capturing logger and a
 * policy registry, then resolves the registered services and drives them with files under a
 * per-instance temp folder. The constructor's Initialize call is the precondition of every fact.
 * Tests count retries and upgrades through the captured log messages. Dispose deletes the folder
 * and everything in it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Polly;
using Polly.Registry;
using Prism.Logging;
using Services.Application;
using Services.Application.Contracts;
using Services.Application.Contracts.Settings;
using Unity;
using Xunit;

namespace GalveRia.Tests.ServicesApplication
{
    /// <summary>
    /// The application services as ServicesApplicationModule registers them: names, file locks,
    /// archives, retry policies and the settings upgrade.
    /// </summary>
    public sealed class ServicesApplicationModuleTests : IDisposable
    {
        /// <summary>
        /// Every message the module's services log, in order. The retry and upgrade tests count
        /// entries here.
        /// </summary>
        private readonly List<string> _log = new List<string>();
        private readonly IUnityContainer _container = new UnityContainer();
        /// <summary>
        /// Each test instance gets a new GUID-named folder, so runs never share files.
        /// </summary>
        private readonly DirectoryInfo _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));

        public ServicesApplicationModuleTests()
        {
            // What the Bootstrapper and MainModule hand the module: a logger and the policy registry.
            _container.RegisterInstance<ILoggerFacade>(new Logger(_log));
            _container.RegisterInstance<IPolicyRegistry<string>>(new PolicyRegistry());

            // The module's last registrations, the interaction dialog service and the message box
            // dialog, are WPF triggers, which can't load without PresentationCore (Mono), so the
            // settings are not registered either; every service before them is.
            var exception = Record.Exception(() => new ServicesApplicationModule(_container).Initialize());
            // Any other failure fails the constructor, and so every test, printing the whole
            // exception.
            Assert.True(exception is null || exception.Message.Contains("PresentationCore"), exception?.ToString());
        }

        public void Dispose() => _folder.Delete(true);

        private sealed class Logger : ILoggerFacade
        {
            private readonly List<string> _log;

            public Logger(List<string> log) => _log = log;

            /// <summary>
            /// Category and priority are dropped; assertions only need the text.
            /// </summary>
            public void Log(string message, Category category, Priority priority) => _log.Add(message);
        }

        /// <summary>
        /// Writes text to a path relative to the test folder, creating missing parent folders, and
        /// returns the full path.
        /// </summary>
        private string CreateFile(string relativePath, string text)
        {
            var path = Path.Combine(_folder.FullName, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void A_taken_name_gets_the_first_free_number()
        {
            var service = _container.Resolve<IFirstAvailableNameService>();

            // " report " is counted as taking "Report", so matching ignores case and surrounding
            // spaces. 2 is taken, so 3, the lowest free number, is chosen, not 5 after the
            // highest.
            Assert.Equal("Report (3)", service.GetFirstAvailableName(new[] { " report ", "Report (2)", "Report (4)" }, "Report"));
        }

        [Fact]
        public void A_name_nobody_has_is_given_as_it_is_and_a_taken_one_without_numbers_gets_2()
        {
            var service = _container.Resolve<IFirstAvailableNameService>();

            // With only "Report (2)" taken, the plain name is still free and gets no number.
            Assert.Equal("Report", service.GetFirstAvailableName(new[] { "Report (2)" }, "Report"));
            Assert.Equal("Report (2)", service.GetFirstAvailableName(new[] { "Report" }, "Report"));
        }

        [Fact]
        public void A_file_locked_through_one_resolve_is_locked_for_all_until_unlocked()
        {
            var path = CreateFile("report.rapd", "report");

            // The next resolve still sees the lock, so lock state is shared across resolves.
            _container.Resolve<IFileLockService>().TryLockFile(path);
            Assert.True(_container.Resolve<IFileLockService>().IsFileLocked(path));

            _container.Resolve<IFileLockService>().TryUnlockFile(path);
            Assert.False(_container.Resolve<IFileLockService>().IsFileLocked(path));
        }

        [Fact]
        public void An_archive_holds_the_folder_s_own_files_flat_and_replaces_an_older_one()
        {
            CreateFile(Path.Combine("log", "a.log"), "first");
            CreateFile(Path.Combine("log", "b.log"), "second");
            // This file lies in a subfolder and must not be archived. Only a.log and b.log are
            // expected, with no folder prefix.
            CreateFile(Path.Combine("log", "old", "c.log"), "older");
            // A non-zip file already at the save path; OpenRead can only succeed if the archive
            // replaced it.
            var savePath = CreateFile("logs.zip", "not an archive");

            _container.Resolve<IArchiveService>().ArchiveDirectoryFiles(new DirectoryInfo(Path.Combine(_folder.FullName, "log")), savePath);

            using (var archive = ZipFile.OpenRead(savePath))
            {
                Assert.Equal(new[] { "a.log", "b.log" }, archive.Entries.Select(e => e.FullName).OrderBy(n => n));
                using (var reader = new StreamReader(archive.GetEntry("b.log").Open()))
                    Assert.Equal("second", reader.ReadToEnd());
            }
        }

        [Fact]
        public void An_archive_over_a_locked_file_is_refused_and_the_file_kept()
        {
            CreateFile(Path.Combine("log", "a.log"), "first");
            var savePath = CreateFile("logs.zip", "kept");
            _container.Resolve<IFileLockService>().TryLockFile(savePath);

            Assert.Throws<InvalidOperationException>(() =>
                _container.Resolve<IArchiveService>().ArchiveDirectoryFiles(new DirectoryInfo(Path.Combine(_folder.FullName, "log")), savePath));

            // Unlocked before reading back, so nothing is left locked when Dispose deletes the
            // folder.
            _container.Resolve<IFileLockService>().TryUnlockFile(savePath);
            // The refusal came before any write, so the file keeps its text.
            Assert.Equal("kept", File.ReadAllText(savePath));
        }

        [Fact]
        public void A_retry_policy_retries_once_per_pause_and_logs_each_retry()
        {
            // A single pause of 0 gives one retry, so the action runs twice before the last
            // TimeoutException is rethrown.
            _container.Resolve<IPolicyRegistrationService>().RegisterRetryPolicy("HfmRetryWhileDocumentOpeningPolicyKey", new[] { 0 });
            var policy = _container.Resolve<IPolicyRegistry<string>>().Get<ISyncPolicy>("HfmRetryWhileDocumentOpeningPolicyKey");
            var attempts = 0;

            Assert.Throws<TimeoutException>(() => policy.Execute(() => { attempts++; throw new TimeoutException(); }));

            Assert.Equal(2, attempts);
            // Only one retry is logged, numbered from 1 and naming the policy key.
            Assert.Single(_log, m => m.StartsWith("Retry 1 of HfmRetryWhileDocumentOpeningPolicyKey"));
        }

        [Fact]
        public void User_settings_are_upgraded_once()
        {
            // A first start of this version: no user settings of its own yet, and the folder that
            // holds the program's settings folders, where the upgrade looks for an older version's.
            var userConfigPath = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoaming).FilePath;
            // With this version's user config gone, the upgrade counts as needed.
            if (File.Exists(userConfigPath))
                File.Delete(userConfigPath);
            // Three levels above the user config file. This folder must exist for the upgrade's
            // search for an older version's settings.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(userConfigPath))));

            _container.Resolve<IApplicationSettingsUpgradeService>().UpgradeUserSettingsIfNeeded();
            // The second call must find the upgrade done and log nothing more.
            _container.Resolve<IApplicationSettingsUpgradeService>().UpgradeUserSettingsIfNeeded();

            Assert.Single(_log, "Upgrading user settings");
        }
    }
}
