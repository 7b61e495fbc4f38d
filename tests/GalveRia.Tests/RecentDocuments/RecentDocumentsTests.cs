using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Polly.Registry;
using Prism.Logging;
using Prism.Modularity;
using RecentDocuments;
using RecentDocuments.Contracts;
using Services.Application;
using Services.Application.Contracts.Settings;
using Unity;
using Xunit;

namespace GalveRia.Tests.RecentDocuments
{
    /// <summary>
    /// Documents added through IRecentDocumentsService, as RecentDocumentsModule registers it, are
    /// kept newest first, once each, up to the maximum, in the module's user settings, and read
    /// back by the next run's store. A run starts as the Bootstrapper starts the modules: its
    /// catalog lists RecentDocumentsModule before ServicesApplicationModule, on which it depends,
    /// and the catalog hands them out in dependency order, so that the container builds
    /// RecentDocumentsModule with the settings services ServicesApplicationModule registered.
    /// Paths are "C:\folder/name" so that both Windows and Mono split off the file name.
    /// Each module's last registrations name WPF dialogs and views, which Mono can't load, so
    /// ServicesApplicationModule stops there, and RecentDocumentsModule's other registrations run
    /// in Initialize's order.
    /// </summary>
    public class RecentDocumentsTests
    {
        private sealed class Logger : ILoggerFacade
        {
            public void Log(string message, Category category, Priority priority)
            {
            }
        }

        private static (IRecentDocumentsService Service, ApplicationSettingsBase Settings) StartRun()
        {
            var container = new UnityContainer();
            container.RegisterInstance<ILoggerFacade>(new Logger());
            container.RegisterInstance<IPolicyRegistry<string>>(new PolicyRegistry());
            var catalog = new ModuleCatalog(new[]
            {
                new ModuleInfo("RecentDocumentsModule", typeof(RecentDocumentsModule).AssemblyQualifiedName, "ServicesApplicationModule"),
                new ModuleInfo("ServicesApplicationModule", typeof(ServicesApplicationModule).AssemblyQualifiedName)
            });
            foreach (var moduleInfo in catalog.InDependencyOrder())
            {
                var module = (IModule)container.Resolve(Type.GetType(moduleInfo.ModuleType, true));
                if (module is RecentDocumentsModule)
                {
                    foreach (var step in new[] { "RegisterSettings", "RegisterViewModels", "RegisterServices", "RegisterFactories" })
                    {
                        typeof(RecentDocumentsModule).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(module, null);
                    }
                }
                else
                {
                    var exception = Record.Exception(module.Initialize);
                    Assert.True(exception is null || exception.Message.Contains("PresentationCore"), exception?.ToString());
                }
            }
            return (container.Resolve<IRecentDocumentsService>(), container.Resolve<IApplicationSettingsContainer>().SettingsCollection.Single());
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
