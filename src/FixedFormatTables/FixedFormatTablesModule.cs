/*
 * Registers this module's services, query and command handlers, UI commands and dialog view in the
 * Unity container when Prism initializes the module. Each type is later built on resolve, with its
 * dependencies injected through its constructor.
 */
using EnsureThat;
using FixedFormatTables.Contracts;
using FixedFormatTables.Services;
using FixedFormatTables.Services.Handlers;
using FixedFormatTables.ViewModels;
using FixedFormatTables.ViewModels.Commands;
using FixedFormatTables.Views;
using Unity;
using Prism.Modularity;

namespace FixedFormatTables
{
    public class FixedFormatTablesModule : IModule
    {
        private readonly IUnityContainer _container;

        public FixedFormatTablesModule(IUnityContainer container)
        {
            Ensure.That(container, nameof(container)).IsNotNull();
            _container = container;
        }

        public void Initialize()
        {
            RegisterServices();
            RegisterCommands();
            RegisterViews();
        }

        /// <summary>
        /// RegisterType without a lifetime manager is transient, so each resolve creates a new
        /// instance. This keeps the collection a LoadFilingIndicatorsCommand holds after Attach
        /// separate for each dialog.
        /// </summary>
        private void RegisterServices()
        {
            _container.RegisterType<ITableReferenceGenerationService, TableReferenceGenerationService>();
            _container.RegisterType<ITableZDimensionsProcessingService, TableZDimensionsProcessingService>();
            _container.RegisterType<ITableReferenceFactory, TableReferenceFactory>();
            _container.RegisterType<ITableRetrieverService, TableRetrieverService>();
            _container.RegisterType<IFilingIndicatorsService, FilingIndicatorsService>();
            _container.RegisterType<IGetAllFilingIndicatorsQueryHandler, GetAllFilingIndicatorsQueryHandler>();
            _container.RegisterType<IGetFilingIndicatorsEntityAndPeriodQueryHandler, GetFilingIndicatorsEntityAndPeriodQueryHandler>();
            _container.RegisterType<IApplyFilingIndicatorValuesCommandHandler, ApplyFilingIndicatorValuesCommandHandler>();
        }

        private void RegisterCommands()
        {
            _container.RegisterType<ILoadFilingIndicatorsCommand, LoadFilingIndicatorsCommand>();
            _container.RegisterType<IApplyFilingIndicatorValuesCommand, ApplyFilingIndicatorValuesCommand>();
        }

        private void RegisterViews()
        {
            // The view is registered under object with its class name, so it can be resolved by
            // that name string without knowing its type. Unity then uses its constructor with the
            // most parameters, the one taking the view model.
            _container.RegisterType<object, ManageFilingIndicatorsDialogView>(nameof(ManageFilingIndicatorsDialogView));
        }
    }
}
