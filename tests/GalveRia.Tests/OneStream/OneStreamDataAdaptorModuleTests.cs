using System.Reflection;
using System.Runtime.Serialization;
using DataAdaptors.Common.BaseClasses;
using OneStream;
using OneStream.Models;
using OneStream.Services;
using Polly.Registry;
using Prism.Logging;
using Services.Application;
using Services.Application.Contracts.Settings;
using Unity;
using Xunit;

namespace GalveRia.Tests.OneStream
{
    /// <summary>
    /// OneStream as OneStreamDataAdaptorModule registers it, after ServicesApplicationModule, which
    /// gives its settings container. The module's dialogs name WPF views, which Mono can't load,
    /// so Initialize runs here up to the first registration that names one.
    /// No test reaches a OneStream server.
    /// </summary>
    public class OneStreamDataAdaptorModuleTests
    {
        private sealed class Logger : ILoggerFacade
        {
            public void Log(string message, Category category, Priority priority)
            {
            }
        }

        internal static IUnityContainer StartModule()
        {
            var container = new UnityContainer();
            container.RegisterInstance<ILoggerFacade>(new Logger());
            container.RegisterInstance<IPolicyRegistry<string>>(new PolicyRegistry());
            var exception = Record.Exception(() => new ServicesApplicationModule(container).Initialize());
            Assert.True(exception is null || exception.Message.Contains("PresentationCore"), exception?.ToString());

            // The module as the catalog builds it, but for the data service and the dialog
            // service, which Mono can't give; Initialize stops at the first dialog.
            var module = (OneStreamDataAdaptorModule)FormatterServices.GetUninitializedObject(typeof(OneStreamDataAdaptorModule));
            typeof(DataAdaptorModuleBase).GetField("Container", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(module, container);
            typeof(OneStreamDataAdaptorModule).GetField("_applicationSettingsContainer", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(module, container.Resolve<IApplicationSettingsContainer>());
            exception = Record.Exception(module.Initialize);
            Assert.True(exception is null || exception.ToString().Contains("Presentation"), exception?.ToString());

            return container;
        }

        [Fact]
        public void EveryConnectionIsMadeByTheOneSharedFactory()
        {
            var container = StartModule();

            Assert.Same(container.Resolve<IDataConnectionFactory<OneStreamDataConnection>>(), container.Resolve<IDataConnectionFactory<OneStreamDataConnection>>());
        }
    }
}
