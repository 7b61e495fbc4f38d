/*
 * Wires the SQL adaptor into the application when the module initializes. It registers the
 * settings, the connection factory and view-model factories, the SQL services in the Unity
 * container, and the log-in dialog. Last, it registers the adaptor itself for both formats. The
 * constructor only checks and stores dependencies; all registration happens in Initialize.
 */
using Common.CustomInjections;
using Common.Interaction;
using Common.Properties;
using DataAdaptors.Common.BaseClasses;
using EnsureThat;
using Prism.Interactivity.InteractionRequest;
using Unity;
using Services.Application.Contracts;
using Services.Application.Contracts.Settings;
using Services.Contracts.Data;
using Sql.Models;
using Sql.Services;
using Sql.ViewModels;
using Sql.Views;
using SizeToContent = System.Windows.SizeToContent;

namespace Sql
{
    public class SqlDataAdaptorModule : DataAdaptorModuleBase
    {
        private readonly IApplicationSettingsContainer _applicationSettingsContainer;
        private readonly IInteractionDialogService _interactionDialogService;

        public SqlDataAdaptorModule(IUnityContainer unityContainer,
                                    IDataService dataService,
                                    IApplicationSettingsContainer applicationSettingsContainer, 
                                    IInteractionDialogService interactionDialogService)
                                        : base(dataService, unityContainer)
        {
            Ensure.That(applicationSettingsContainer, "applicationSettingsContainer").IsNotNull();

            _applicationSettingsContainer = applicationSettingsContainer;
            _interactionDialogService = interactionDialogService;
        }

        /// <summary>
        /// Settings, factories and services are registered before RegisterDataAdaptor, so they are
        /// already in the container when the adaptor is registered.
        /// </summary>
        public override void Initialize()
        {
            RegisterSettings();
            RegisterFactories();
            RegisterServices();
            RegisterInteractionRequests();
            RegisterDataAdaptor<SqlDataAdaptor>(DataAdaptorScope.BothFormats);
        }

        private void RegisterInteractionRequests()
        {
            // The dialog is registered under the key "SqlLogInDialog", and code that raises the
            // log-in prompt must use that same key. The window sizes itself to its content and
            // cannot be resized or scrolled.
            _interactionDialogService.Register("SqlLogInDialog",
                new InteractionRequest<Confirmation<SqlLogInViewModel>>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(SqlLogInView),
                    SizeToContent = SizeToContent.WidthAndHeight,
                    IsResizable = false,
                    IsScrollViewerEnabled = false
                });
        }

        private void RegisterServices()
        {
            // Each mapping has no lifetime manager, so Unity's default gives a new instance on
            // every resolve.
            Container.RegisterType<ISqlConnectionStringProvider, SqlConnectionStringProvider>();
            Container.RegisterType<ISqlRefreshLinksService, SqlRefreshLinksService>();
            Container.RegisterType<ISqlImportService, SqlImportService>();
            Container.RegisterType<ISqlRowReader, SqlRowReader>();
            Container.RegisterType<IDatabaseScriptGenerator, DatabaseScriptGenerator>();
            Container.RegisterType<IDimensionScriptGenerator, DimensionScriptGenerator>();
            Container.RegisterType<ISqlTableMapper, SqlTableMapper>();
            Container.RegisterType<ISqlFixedTableService, SqlFixedTableService>();
        }

        private void RegisterSettings()
        {
            // Adds the Settings.Default instance to the shared application settings container.
            _applicationSettingsContainer.Register(Settings.Default);
        }

        private void RegisterFactories()
        {
            Container.RegisterType<ISqlDataConnectionFactory, SqlDataConnectionFactory>();
            // The string matches the constructor parameter that receives the factory argument. For
            // example, the editor view model is passed as "parent" into
            // AddSqlDataConnectionViewModel. The last registration supplies the
            // Func<SqlDataConnection, SqlLogInViewModel> that the connection view models take.
            Container.RegisterInstanceFactory<SqlDataConnectionEditorViewModel, AddSqlDataConnectionViewModel>(
                "parent");
            Container.RegisterInstanceFactory<SqlDataConnectionEditorViewModel, EditSqlDataConnectionViewModel>(
                "parent");
            Container.RegisterInstanceFactory<SqlDataConnectionEditorViewModel, ViewSqlDataConnectionViewModel>(
                "parent");
            Container.RegisterInstanceFactory<SqlDataConnection, SqlLogInViewModel>(
                "connection");
        }
    }
}
