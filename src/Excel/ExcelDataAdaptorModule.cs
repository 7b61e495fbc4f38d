/*
 * Registers the Excel data source with the Unity container when the module is initialized. It
 * registers a connection factory, row view model factories for the lookup and named-range
 * multi-adaptor configuration screens, and three data adaptors for address, lookup and named-range
 * access. The container and data service go to the base class, whose Container property these
 * registrations use.
 */
using Common.CustomInjections;
using Excel.Adaptors;
using Excel.Lookup;
using Excel.NamedRange;
using Unity;
using DataAdaptors.Common.BaseClasses;
using Services.Contracts.Data;

namespace Excel
{
    public class ExcelDataAdaptorModule : DataAdaptorModuleBase
    {
        #region Constructor

        public ExcelDataAdaptorModule(IUnityContainer container, IDataService dataService) : base(dataService, container)
        {
        }

        #endregion

        #region Methods

        public override void Initialize()
        {
            RegisterExcelDataConnectionFactory();
            RegisterViewModelFactories();
            RegisterDataAdaptors();
        }

        #endregion

        private void RegisterViewModelFactories()
        {
            Container.RegisterTypeFactory<ExcelLookupMultiAdaptorConfigurationViewModel, ExcelLookupMultiAdaptorRowViewModel>("parent");
            Container.RegisterTypeFactory<ExcelNamedRangeMultiAdaptorConfigurationViewModel, ExcelNamedRangeMultiAdaptorRowViewModel>("parent");
        }

        private void RegisterDataAdaptors()
        {
            RegisterDataAdaptor<ExcelAddressDataAdaptor>();
            RegisterDataAdaptor<ExcelLookupDataAdaptor>();
            RegisterDataAdaptor<ExcelNamedRangeDataAdaptor>();
        }

        private void RegisterExcelDataConnectionFactory()
        {
            // ExcelDataConnection takes IExcelDataConnectionFactory in its constructor, so this
            // mapping must exist before any connection is resolved.
            Container.RegisterType<IExcelDataConnectionFactory, ExcelDataConnectionFactory>();
        }
    }
}
