using System;
using System.Reflection;
using System.Runtime.Serialization;
using DataAdaptors.Common;
using DataAdaptors.Common.BaseClasses;
using Essbase;
using Essbase.Services;
using GalveRia.Tests.Tagging;
using Services.Application.Contracts.Settings;
using Unity;
using Xunit;

namespace GalveRia.Tests.Essbase
{
    /// <summary>
    /// Essbase as EssbaseDataAdaptorModule registers it, after the modules the catalog initialises
    /// first. Under Mono the adaptor can't be built (it takes the data service, whose message
    /// service returns WPF's MessageBoxResult), so Initialize runs up to the adaptor; what the
    /// adaptor and its connections take is registered before it. No test reaches an Essbase server.
    /// </summary>
    public class EssbaseDataAdaptorModuleTests
    {
        [Fact]
        public void TheModuleRegistersWhatTheAdaptorAndItsConnectionsTake()
        {
            var container = TaggingModuleTests.CreateContainer();
            new DataAdaptorsCommonModule(container).Initialize();
            var module = (EssbaseDataAdaptorModule)FormatterServices.GetUninitializedObject(typeof(EssbaseDataAdaptorModule));
            typeof(DataAdaptorModuleBase).GetField("Container", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(module, container);
            typeof(EssbaseDataAdaptorModule).GetField("_applicationSettingsContainer", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(module, container.Resolve<IApplicationSettingsContainer>());

            var exception = Record.Exception(module.Initialize);

            Assert.True(exception is null || exception is TypeLoadException || exception.ToString().Contains("Presentation"), exception?.ToString());
            Assert.True(container.IsRegistered<IEssbaseDataConnectionFactory>());
            Assert.True(container.IsRegistered<IEssbaseEndpointService>());
            Assert.True(container.IsRegistered<IEssbaseCellReader>());
        }
    }
}
