/*
 * Sets up the HFM module when the host initializes it. Initialize registers, in order, the
 * settings, two data adaptors, the factories that build the view, add and edit form models from a
 * parent editor, the refresh-links service, and two retry policies. The main HFM retry policy
 * takes its retry count from HfmAppSettings.Current.
 */
using Common;
using Common.CustomInjections;
using Data;
using DataAdaptors.Common;
using DataAdaptors.Common.BaseClasses;
using Unity;
using EnsureThat;
using HFM.ConnectionEditorForm;
using HFM.HFM_11._1._2._3;
using HFM.Properties;
using Prism.Modularity;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Application.Contracts.Settings;
using Services.Contracts.Data;



namespace HFM
{
    public class HfmDataAdaptorModule : DataAdaptorModuleBase
    {
        private readonly IPolicyRegistrationService _policyRegistrationService;
        private readonly IApplicationSettingsContainer _applicationSettingsContainer;


        public HfmDataAdaptorModule(
            IUnityContainer unityContainer,
            IDataService dataService,
            IPolicyRegistrationService policyRegistrationService,
            IApplicationSettingsContainer applicationSettingsContainer)
            : base(dataService, unityContainer)
        {
            // Null dependencies fail at construction rather than inside Initialize.
            Ensure.That(policyRegistrationService, nameof(policyRegistrationService)).IsNotNull();
            Ensure.That(applicationSettingsContainer, nameof(applicationSettingsContainer)).IsNotNull();

            _policyRegistrationService = policyRegistrationService;
            _applicationSettingsContainer = applicationSettingsContainer;
        }

        public override void Initialize()
        {
            RegisterSettings();
            RegisterDataAdaptors();
            RegisterConnectionFormFactories();
            RegisterServices();
            RegisterRetryPolicies();
        }

        private void RegisterServices()
        {
            Container.RegisterType<IHfm11123RefreshLinksService, Hfm11123RefreshLinksService>();
        }

        private void RegisterSettings()
        {
            _applicationSettingsContainer.Register(Settings.Default);
        }

        private void RegisterDataAdaptors()
        {
            // Both adaptors are registered for both formats.
            RegisterDataAdaptor<HFMDataAdaptor>(DataAdaptorScope.BothFormats);
            RegisterDataAdaptor<HFM_11_1_2_3_DataAdaptor>(DataAdaptorScope.BothFormats);
        }

        private void RegisterConnectionFormFactories()
        {
            // These registrations supply the three Func<ConnectionEditorViewModel, ...> factories
            // that ConnectionEditorViewModel's constructor requires, and each is given the name
            // parent.
            Container.RegisterTypeFactory<ConnectionEditorViewModel, ViewHfmConnectionViewModel>("parent");
            Container.RegisterTypeFactory<ConnectionEditorViewModel, AddHfmConnectionViewModel>("parent");
            Container.RegisterTypeFactory<ConnectionEditorViewModel, EditHfmConnectionViewModel>("parent");
        }

        private void RegisterRetryPolicies()
        {
            // The retry count is read when Initialize runs, and that value is what the policy
            // receives.
            _policyRegistrationService.RegisterRetryPolicy("HfmRetryPolicyKey", CustomAppSettingsSectionBase<HfmAppSettings>.Current.ConnectionRetriesCount);
            _policyRegistrationService.RegisterRetryPolicy("HfmRetryWhileDocumentOpeningPolicyKey", 1, 2);
        }

    }
}
