using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using RecentDocuments;
using RecentDocuments.Contracts;
using Services.Application.Contracts.Settings;
using Unity;
using Xunit;

namespace GalveRia.Tests.RecentDocuments
{
    /// <summary>
    /// Documents added through IRecentDocumentsService, as RecentDocumentsModule registers it, are
    /// kept newest first, once each, up to the maximum, in the module's user settings, and read
    /// back by the next run's store. ServicesApplicationModule's settings container is not in the
    /// build yet, so the two settings services here only hold what the module hands them.
    /// Paths are "C:\folder/name" so that both Windows and Mono split off the file name.
    /// Initialize's view registration names a UserControl, which Mono can't load, so the run
    /// calls the module's other registrations, in Initialize's order.
    /// </summary>
    public class RecentDocumentsTests
    {
        private sealed class SettingsContainer : IApplicationSettingsContainer
        {
            private readonly List<ApplicationSettingsBase> _settings = new List<ApplicationSettingsBase>();
            public IEnumerable<ApplicationSettingsBase> SettingsCollection => _settings;
            public void Register(ApplicationSettingsBase settings) => _settings.Add(settings);
        }

        private sealed class UpgradeService : IApplicationSettingsUpgradeService
        {
            public void UpgradeUserSettingsIfNeeded()
            {
            }
        }

        private static (IRecentDocumentsService Service, ApplicationSettingsBase Settings) StartRun()
        {
            var container = new UnityContainer();
            var settingsContainer = new SettingsContainer();
            var module = new RecentDocumentsModule(container, settingsContainer, new UpgradeService());
            foreach (var step in new[] { "RegisterSettings", "RegisterViewModels", "RegisterServices", "RegisterFactories" })
            {
                typeof(RecentDocumentsModule).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(module, null);
            }
            return (container.Resolve<IRecentDocumentsService>(), settingsContainer.SettingsCollection.Single());
        }

        private static (IRecentDocumentsService Service, ApplicationSettingsBase Settings) StartFirstRun(int maximum)
        {
            var run = StartRun();
            run.Settings["RecentDocuments"] = string.Empty;
            run.Settings["MaxNumberOfRecentDocuments"] = maximum;
            return StartRun();
        }

        private static string[] SavedPaths(ApplicationSettingsBase settings)
            => XDocument.Parse((string)settings["RecentDocuments"]).Root.Elements()
                .Select(d => d.Element("Location").Value + "/" + d.Element("FileName").Value).ToArray();

        [Fact]
        public void DocumentsAreKeptNewestFirstOnceEachAndReadBackNextRun()
        {
            var run = StartFirstRun(20);
            run.Service.TryAddToRecentDocuments(@"C:\Reports/a.rpt");
            run.Service.TryAddToRecentDocuments(@"\\server\share/b.rpt");
            run.Service.TryAddToRecentDocuments(@"C:\Reports/a.rpt");

            var next = StartRun();
            next.Service.TryAddToRecentDocuments(@"C:\Templates/c.rtp");

            Assert.Equal(new[] { @"C:\Templates/c.rtp", @"C:\Reports/a.rpt", @"\\server\share/b.rpt" }, SavedPaths(next.Settings));
        }

        [Fact]
        public void TheOldestDocumentsGoPastTheMaximumAndWebPathsStayOut()
        {
            var run = StartFirstRun(2);
            run.Service.TryAddToRecentDocuments(@"C:\Reports/a.rpt");
            run.Service.TryAddToRecentDocuments(@"C:\Reports/b.rpt");
            run.Service.TryAddToRecentDocuments(@"C:\Reports/c.rpt");
            run.Service.TryAddToRecentDocuments("http://example.org/d.rpt");

            Assert.Equal(new[] { @"C:\Reports/c.rpt", @"C:\Reports/b.rpt" }, SavedPaths(run.Settings));
        }
    }
}
