using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Common.CustomConfiguration;
using Data;
using DocumentSegments;
using Prism.Modularity;
using RefreshLinks;
using Services;
using Services.Contracts.Data;
using Services.Interfaces;
using Services.Presentation;
using Unity;
using Xunit;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// The start's own steps, each called on the Bootstrapper as its InitializeModules calls them,
    /// over a container the catalog's modules filled: the module catalog (its order too), the default template
    /// folder, the custom configuration (adaptors, languages, author settings) and the licence.
    /// The settings upgrade is ServicesApplicationModuleTests' job. The Bootstrapper is taken
    /// without its constructor, which would configure log4net for the test run. The licence and
    /// the custom configuration reach MessageService and WPF fonts, so they run on Windows only.
    /// </summary>
    public sealed class BootstrapperTests
    {
        private static Bootstrapper CreateBootstrapper(IUnityContainer container)
        {
            var bootstrapper = (Bootstrapper)FormatterServices.GetUninitializedObject(typeof(Bootstrapper));
            typeof(Bootstrapper).GetProperty("Container").SetValue(bootstrapper, container);
            return bootstrapper;
        }

        private static object Call(Bootstrapper bootstrapper, string step) =>
            JoinedModules.Invoke(typeof(Bootstrapper).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static), bootstrapper, null);

        [Fact]
        public void TheCatalogNamesOnlyListedDependenciesAndEachTypeIsAModule()
        {
            var catalog = (IModuleCatalog)Call(CreateBootstrapper(null), "CreateModuleCatalog");

            var ordered = catalog.InDependencyOrder().ToList();

            Assert.Equal(catalog.Modules.Count(), ordered.Count);
            Assert.All(ordered, module => Assert.True(typeof(IModule).IsAssignableFrom(Type.GetType(module.ModuleType, true)), module.ModuleName));
            // DocumentSegmentsModule builds TaxonomyService while it initialises, which takes
            // ValidationModule's DPM rule filter and rule factory.
            var names = ordered.Select(m => m.ModuleName).ToList();
            Assert.True(names.IndexOf("ValidationModule") < names.IndexOf("DocumentSegmentsModule"));
        }

        [Fact]
        public void ABlankTemplateFolderBecomesTheDocumentsFolderAndAChosenOneStays()
        {
            var settings = global::Common.Properties.Settings.Default;
            var kept = settings.DefaultTemplateFolder;
            // The step saves the settings, and Mono saves a value that wasn't set as empty.
            foreach (SettingsProperty property in settings.Properties)
            {
                settings[property.Name] = settings[property.Name];
            }
            try
            {
                settings.DefaultTemplateFolder = " ";
                Call(null, "SetupDefaultFolders");
                Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal), settings.DefaultTemplateFolder);

                settings.DefaultTemplateFolder = "templates";
                Call(null, "SetupDefaultFolders");
                Assert.Equal("templates", settings.DefaultTemplateFolder);
            }
            finally
            {
                settings.DefaultTemplateFolder = kept;
                settings.Save();
            }
        }

        [WindowsFact]
        public void TheStartRegistersItsAdaptorsAndTheConfiguredLanguagesInOrder()
        {
            var container = JoinedModules.CreateWithServices();
            JoinedModules.Initialize(new RefreshLinksModule(container));
            JoinedModules.InitializeDocumentSegments(container);
            JoinedModules.Initialize(new PresentationServicesModule(container));

            Call(CreateBootstrapper(container), "LoadCustomConfiguration");

            var dataService = container.Resolve<IDataService>();
            Assert.NotNull(dataService.GetAdaptorDetails(typeof(ManualDataAdaptor).FullName));
            Assert.NotNull(dataService.GetAdaptorDetails(typeof(global::Services.CalculationAdaptor.CalculationDataAdaptor).FullName));
            Assert.Equal(CustomApplicationSettings.SupportedLanguages.Cast<LanguageElement>().Select(l => l.Name), dataService.GetSupportedLanguages());
            Assert.Equal(global::Common.Properties.Settings.Default.DefaultTemplateFolder, container.Resolve<IAuthorSettings>().DefaultTemplateFolder);
        }

        /// <summary>
        /// No licence key ships: licence data in the user's settings reads as no licence, and
        /// nothing is granted.
        /// </summary>
        [WindowsFact]
        public void WithNoLicenceKeyShippedTheStartLeavesTheProgramUnlicensed()
        {
            var container = JoinedModules.CreateWithServices();
            var settings = global::Common.Properties.Settings.Default;
            var (data, code) = (settings.LicenseData, settings.LicenseCode);
            try
            {
                settings.LicenseData = Convert.ToBase64String(new byte[48]);
                settings.LicenseCode = "ABCD-EFGH";

                Call(CreateBootstrapper(container), "LoadLicense");

                var licensing = container.Resolve<ILicensingService>();
                Assert.Equal(LicenseValidationResult.NotLicensed, licensing.ValidateLicense());
                Assert.False(licensing.CheckAccess(LicenseType.Full));
            }
            finally
            {
                (settings.LicenseData, settings.LicenseCode) = (data, code);
            }
        }
    }
}
