/*
 * Starts the application on Prism's Unity bootstrapper. The constructor configures log4net,
 * ConfigureContainer adds a shared busy service and a WPF context bound to the current dispatcher,
 * and CreateModuleCatalog declares each module together with the names of the modules it depends
 * on. CreateShell returns null, so the main window is built only at the end of InitializeModules.
 * After the modules initialize, that method upgrades user settings, fills in a default template
 * folder, pushes configuration into the mode and author settings, registers the built-in data
 * adaptors and languages, starts licensing, and shows the window. These steps run after
 * base.InitializeModules because the interfaces they resolve are not registered in this class.
 */
using Bookmarks;
using Calculations;
using GalveRia.Commands;
using Controls.TableEditor;
using Data;
using DataAdaptors.Common;
using DevExpress.Utils.Drawing;
using DocumentCreationInfrastructure;
using DocumentManagement;
using DocumentSegments;
using Essbase;
using Excel;
using FlexCel.Pdf;
using FormatProviders.Xbrl;
using HFM;
using log4net.Config;
using Unity;
using Unity.Lifetime;
using NetSuite;
using OneStream;
using Prism.Logging;
using Prism.Modularity;
using Prism.Regions;
using Prism.Unity;
using RecentDocuments;
using Common.Events;
using Common.Extensions;
using Common.Logging;
using Dialogs.NewDocumentWizard;
using Services;
using Services.Application;
using Services.Application.Contracts;
using Services.Application.Contracts.Events;
using Services.Application.Contracts.Settings;
using Services.Contracts;
using Services.Contracts.Data;
using Services.Export;
using Services.Presentation;
using Services.Presentation.Contracts;
using Services.ReportVariables;
using Services.Serialization;
using Validation;
using Sql;
using System;
using System.Linq;
using System.Windows;
using Telerik.Windows.Controls.RichTextBoxUI;
using Telerik.Windows.Documents.Layout;
using FontFamily = System.Windows.Media.FontFamily;
using Services.CalculationAdaptor;
using Services.Import;
using Services.Interfaces;
using Common;
using Common.CustomConfiguration;

namespace GalveRia
{
	public sealed class Bootstrapper : UnityBootstrapper
	{
		public Bootstrapper()
		{
			// Runs before Prism's Run calls CreateLogger, so the Log4NetLogger created there
			// already sees the loaded log4net configuration.
			ConfigureLogger();
		}

		/// <summary>
		/// Routes Prism's own logging through log4net instead of Prism's default logger.
		/// </summary>
		protected override ILoggerFacade CreateLogger() => new Log4NetLogger();
		protected override void ConfigureContainer()
		{
			// The base call has to come first so that Prism's core registrations exist before
			// anything is added on top of them.
			base.ConfigureContainer();

			// ContainerControlledLifetimeManager makes this one shared instance for the whole
			// application. A busy token taken anywhere, such as the one in LinkManagerBase,
			// therefore affects the same busy state.
			Container.RegisterType<IBusyService, BusyService>(new ContainerControlledLifetimeManager());
			// Captures Application.Current.Dispatcher when the container is configured, so a WPF
			// Application object must already exist when the bootstrapper runs.
			Container.RegisterInstance<IContext>(new WpfContext(Application.Current.Dispatcher));
			// Assigned before any module initializes, so DomainEvents already holds the container
			// when PublishMainWindowLoaded raises through it.
			DomainEvents.Container = Container;
		}

		/// <summary>
		/// Returning null stops Prism from creating and attaching a shell during Run.
		/// CreateAndShowShell resolves and shows the window later, once settings and licensing are
		/// ready.
		/// </summary>
		protected override DependencyObject CreateShell() => null;

		protected override IModuleCatalog CreateModuleCatalog()
		{
			// The trailing strings in each ModuleInfo name the modules it depends on, and Prism's
			// module manager initializes dependencies first whatever the array order. For example,
			// DataAdaptorCommonModule lists DataModule, which appears later in the array but is
			// still initialized before it. Every adaptor module also depends on MainModule, so
			// they all come after it. A dependency name must match a module name exactly, and
			// Prism rejects missing names and dependency cycles when it initializes the catalog.
			ModuleInfo[] items = new[]
			{
				new ModuleInfo("TableEditorModule", typeof(TableEditorModule).AssemblyQualifiedName),
				new ModuleInfo("DocumentCreationInfrastructureModule", typeof(DocumentCreationInfrastructureModule).AssemblyQualifiedName),
				new ModuleInfo("NewDocumentWizardModule", typeof(NewDocumentWizardModule).AssemblyQualifiedName, "DocumentCreationInfrastructureModule"),
				new ModuleInfo("DocumentSegmentsModule", typeof(DocumentSegmentsModule).AssemblyQualifiedName, "ServicesApplicationModule", "ServicesModule", "RefreshLinksModule", "ValidationModule"),
				new ModuleInfo("ImportModule", typeof(ImportModule).AssemblyQualifiedName),
				new ModuleInfo("SerializationModule", typeof(SerializationModule).AssemblyQualifiedName, "ImportModule", "ServicesApplicationModule"),
				new ModuleInfo("ExportModule", typeof(ExportModule).AssemblyQualifiedName),
				new ModuleInfo("ServicesModule", typeof(ServicesModule).AssemblyQualifiedName, "ServicesApplicationModule", "FixedFormatTablesModule", "SerializationModule"),
				new ModuleInfo("TaggingModule", typeof(Tagging.TaggingModule).AssemblyQualifiedName),
				new ModuleInfo("FixedFormatTablesModule", typeof(FixedFormatTables.FixedFormatTablesModule).AssemblyQualifiedName),
				new ModuleInfo("RefreshLinksModule", typeof(global::RefreshLinks.RefreshLinksModule).AssemblyQualifiedName),
				new ModuleInfo("ValidationModule", typeof(ValidationModule).AssemblyQualifiedName),
				new ModuleInfo("ValidationLinkbaseModule", typeof(Validation.FormulaLinkbase.ValidationLinkbaseModule).AssemblyQualifiedName),
				new ModuleInfo("CalculationsModule", typeof(CalculationsModule).AssemblyQualifiedName),
				new ModuleInfo("BookmarksModule", typeof(BookmarksModule).AssemblyQualifiedName, "ServicesApplicationModule"),
				new ModuleInfo("PresentationServicesModule", typeof(PresentationServicesModule).AssemblyQualifiedName, "ServicesModule"),
				new ModuleInfo("CommandsModule", typeof(CommandsModule).AssemblyQualifiedName, "ServicesApplicationModule", "PresentationServicesModule"),
				new ModuleInfo("MainModule", typeof(MainModule).AssemblyQualifiedName, "BookmarksModule", "TableEditorModule", "DataAdaptorCommonModule", "ServicesApplicationModule", "ExportModule", "RecentDocumentsModule", "DocumentManagementModule", "ServicesModule"),
				new ModuleInfo("DataAdaptorCommonModule", typeof(DataAdaptorsCommonModule).AssemblyQualifiedName, "DataModule"),
				new ModuleInfo("EssbaseDataAdaptorModule", typeof(EssbaseDataAdaptorModule).AssemblyQualifiedName, "ServicesModule", "DataAdaptorCommonModule", "ServicesApplicationModule", "MainModule"),
				new ModuleInfo("SqlDataAdaptorModule", typeof(SqlDataAdaptorModule).AssemblyQualifiedName, "ServicesModule", "DataAdaptorCommonModule", "ServicesApplicationModule", "MainModule"),
				new ModuleInfo("ExcelDataAdaptorModule", typeof(ExcelDataAdaptorModule).AssemblyQualifiedName, "ServicesModule", "DataAdaptorCommonModule", "ServicesApplicationModule", "MainModule"),
				new ModuleInfo("HFMDataAdaptorModule", typeof(HfmDataAdaptorModule).AssemblyQualifiedName, "ServicesModule", "DataAdaptorCommonModule", "ServicesApplicationModule", "MainModule"),
				new ModuleInfo("NetSuiteDataAdaptorModule", typeof(NetSuiteDataAdaptorModule).AssemblyQualifiedName,  "ServicesModule", "DataAdaptorCommonModule", "ServicesApplicationModule", "MainModule"),
				new ModuleInfo("OneStreamDataAdaptorModule", typeof(OneStreamDataAdaptorModule).AssemblyQualifiedName,  "ServicesModule", "DataAdaptorCommonModule", "ServicesApplicationModule", "MainModule"),
				new ModuleInfo("DataModule", typeof(DataModule).AssemblyQualifiedName),
				new ModuleInfo("ServicesApplicationModule", typeof(ServicesApplicationModule).AssemblyQualifiedName),
				new ModuleInfo("FormatProvidersXbrlModule", typeof(FormatProvidersXbrlModule).AssemblyQualifiedName),
				new ModuleInfo("RecentDocumentsModule", typeof(RecentDocumentsModule).AssemblyQualifiedName, "ServicesApplicationModule"),
				new ModuleInfo("DocumentManagementModule", typeof(DocumentManagementModule).AssemblyQualifiedName, "RecentDocumentsModule", "DocumentSegmentsModule", "ServicesModule", "ServicesApplicationModule", "RefreshLinksModule")
			};
			return new ModuleCatalog(items);
		}

		protected override void InitializeModules()
		{
			// Initializes every module in dependency order; the steps below rely on what the
			// modules set up.
			base.InitializeModules();

			// Runs first so that the later steps read settings that have already been upgraded.
			UpgradeSettingsIfNeeded();

			// Must precede LoadCustomConfiguration, which copies DefaultTemplateFolder into the
			// author settings.
			SetupDefaultFolders();

			LoadCustomConfiguration();

			LoadLicense();

			// Comes last so that the window is built against fully configured services.
			CreateAndShowShell();
		}

		private static void ConfigureLogger()
		{
			// With no arguments, XmlConfigurator reads the log4net section from the application
			// configuration file.
			XmlConfigurator.Configure();
		}

		private void UpgradeSettingsIfNeeded()
		{
			var setupService = Container.Resolve<IApplicationSettingsUpgradeService>();
			setupService.UpgradeUserSettingsIfNeeded();
		}
		
		private static void SetupDefaultFolders()
		{
			var customTemplateFolder = Common.Properties.Settings.Default.DefaultTemplateFolder;
			// A null, empty or whitespace-only folder counts as unset. A non-empty value is kept
			// as it is, and the code does not check whether that folder exists.
			if (string.IsNullOrWhiteSpace(customTemplateFolder))
			{
				Common.Properties.Settings.Default.DefaultTemplateFolder = GetMyDocumentsFolderPath();
				// Saving persists the fallback, so later runs find a value and skip this branch.
				Common.Properties.Settings.Default.Save();
			}
		}

		/// <summary>
		/// SpecialFolder.Personal maps to the same path as the user's My Documents folder.
		/// </summary>
		private static string GetMyDocumentsFolderPath() => Environment.GetFolderPath(Environment.SpecialFolder.Personal);

		private void LoadCustomConfiguration()
		{
			var appModeState = Container.Resolve<IApplicationModeState>();
			// The two mode flags come straight from application settings and are applied before
			// the author settings are built.
			appModeState.Initialize(GalveRia.Properties.Settings.Default.IsReportAutomation,
				GalveRia.Properties.Settings.Default.IsXBRLTagging);

			// DefaultFont is the first registered font for which any of its localized family names
			// equals the configured family name. If none matches, DefaultIfEmpty falls back to the
			// first registered font; for example, a configured family that is not installed yields
			// whatever font FontManager lists first. The template folder is read after
			// SetupDefaultFolders has filled it in.
			AuthorSettings settings = new AuthorSettings
			{
				DefaultFont = FontManager.GetRegisteredFonts().Where(ff => ff.FamilyNames.Values.Contains(GalveRia.Properties.Settings.Default.DefaultFontFamily)).DefaultIfEmpty(FontManager.GetRegisteredFonts().First()).First(),
				DefaultFontSize = GalveRia.Properties.Settings.Default.DefaultFontSize,
				DefaultSourceDataScale = Scale.GetScale(CustomAppSettingsSectionBase<CommonAppSettings>.Current.DefaultSourceScale),
				DefaultCurrencyUnit = GalveRia.Properties.Settings.Default.DefaultCurrencyUnit,
				DefaultTemplateFolder = Common.Properties.Settings.Default.DefaultTemplateFolder,
				DefaultFormatCulture = GalveRia.Properties.Settings.Default.DefaultApplicationFormatCulture,
				DateCustomFormat = GalveRia.Properties.Settings.Default.DefaultApplicationCustomLongFormat.AsStringOption()
			};
			var authorSettings = Container.Resolve<IAuthorSettings>();
			// The author settings service receives the assembled values in one call rather than
			// reading configuration itself.
			authorSettings.Initialize(settings);

			var nonPositiveValuesDisplayingSettings = Container.Resolve<INonPositiveValuesDisplayingSettings>();
			nonPositiveValuesDisplayingSettings.Initialize();


			var dataService = Container.Resolve<IDataService>();

			// The three adaptors are resolved as concrete types from the container and then
			// registered with the data service below.
			var manualAdaptor = Container.Resolve<ManualDataAdaptor>();
			var reportVariableAdaptor = Container.Resolve<ReportVariableDataAdaptor>();
			var calculationAdaptor = Container.Resolve<CalculationDataAdaptor>();

			// Another version's scopes (PreEndDoc, RefreshableOutsideEnDoc) stand as BothFormats: this
			// version's scopes name document formats, and these three serve both.
			(IDataAdaptor Adaptor, DataAdaptorScope Scope)[] dataAdaptors =
			{
				(manualAdaptor, DataAdaptorScope.BothFormats),
				(reportVariableAdaptor, DataAdaptorScope.BothFormats),
				(calculationAdaptor, DataAdaptorScope.BothFormats)
			};

			foreach (var it in dataAdaptors)
			{
				// Each adaptor is registered together with its scope from the tuple.
				dataService.RegisterAdaptor(it.Adaptor, it.Scope);
			}

			var languages = Common.CustomConfiguration.CustomApplicationSettings.SupportedLanguages;
			// Each supported language from custom configuration is registered with the data
			// service by its name alone.
			foreach (LanguageElement language in languages)
			{
				dataService.RegisterLanguage(language.Name);
			}
		}

		private void LoadLicense()
		{
			var licensingService = Container.Resolve<Services.Interfaces.ILicensingService>();
			// Licensing is initialized after configuration and before the main window is shown.
			licensingService.Initialize();
		}

		private void CreateAndShowShell()
		{
			// Resolving MainWindow through the container injects its dependencies, and the result
			// becomes Prism's Shell.
			Shell = Container.Resolve<MainWindow>();

			// The cast requires the resolved shell to be a WPF Window.
			Application.Current.MainWindow = (Window)Shell;
			// The handler is attached before Show so that the Loaded event, which fires after the
			// window first lays out, cannot be missed.
			Application.Current.MainWindow.Loaded += (o, e) => { PublishMainWindowLoaded(); };
			Application.Current.MainWindow.Show();
		}

		private static void PublishMainWindowLoaded()
		{
			// Announces through DomainEvents that the main window has finished loading.
			DomainEvents.Raise(new MainWindowLoadedEvent());
		}
	}
}
