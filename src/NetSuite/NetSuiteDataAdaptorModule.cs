/*
 * Plugs the NetSuite data adaptor into the host application when the module is initialized. The
 * constructor only checks and stores the settings container and the dialog service. Initialize
 * then registers, in order: the settings, a shared connection factory hooked to document closing,
 * the adaptor for both formats, factories for the connection and login view models, and two named
 * modal dialogs.
 */
using System.Windows;
using Common.Events;
using global::Data.Events;
using Services.Application.Contracts;
using Services.Application.Contracts.Settings;
using NetSuite.ConnectionEditorForm;
using System.Configuration;
using Common.CustomInjections;
using Common.Interaction;
using DataAdaptors.Common.BaseClasses;
using EnsureThat;
using Unity;
using Unity.Lifetime;
using Unity.Injection;
using NetSuite.DataConnections;
using NetSuite.NetSuiteLogIn;
using NetSuite.Properties;
using NetSuite.SetPOVDefaults;
using Prism.Interactivity.InteractionRequest;
using Services.Contracts.Data;
using NetSuite.Services;
using Services.Contracts;

namespace NetSuite
{
    public sealed class NetSuiteDataAdaptorModule : DataAdaptorModuleBase
    {
        private readonly IApplicationSettingsContainer _applicationSettingsContainer;
        private readonly IInteractionDialogService _interactionDialogService;

        public NetSuiteDataAdaptorModule(IUnityContainer unityContainer,
            IDataService dataService,
            IApplicationSettingsContainer applicationSettingsContainer,
            IInteractionDialogService interactionDialogService)
            : base(dataService, unityContainer)
        {
            // EnsureThat throws at construction if either dependency is null, so a missing
            // registration shows up at once rather than later during Initialize.
            Ensure.That(applicationSettingsContainer, "applicationSettingsContainer").IsNotNull();
            Ensure.That(interactionDialogService, "interactionDialogService").IsNotNull();

            _applicationSettingsContainer = applicationSettingsContainer;
            _interactionDialogService = interactionDialogService;
        }

        public override void Initialize()
        {
            RegisterSettings();
            RegisterConnectionFactory();
            RegisterDataAdaptors();
            RegisterConnectionFormFactories();
            RegisterInteractionRequests();
        }

        private void RegisterInteractionRequests()
        {
            // Each dialog is registered under a string key with its own interaction request and a
            // non-resizable window that sizes to the given view and has no scroll viewer.
            _interactionDialogService.Register("NetSuiteSetPovDefaultsDialog",
                new InteractionRequest<Confirmation<SetPOVDefaultsViewModel>>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof (SetPOVDefaultsView),
                    SizeToContent = SizeToContent.WidthAndHeight,
                    IsResizable = false,
                    IsScrollViewerEnabled = false
                });

            _interactionDialogService.Register("NetSuiteLogInDialog",
               new InteractionRequest<Confirmation<NetSuiteLogInViewModel>>(),
               new InteractionDialogAction
               {
                   DialogWindowContentType = typeof(NetSuiteLogInView),
                   SizeToContent = SizeToContent.WidthAndHeight,
                   IsResizable = false,
                   IsScrollViewerEnabled = false
               });
        }

        private void RegisterSettings()
        {
            _applicationSettingsContainer.Register(Settings.Default);
        }

        private void RegisterDataAdaptors()
        {
            RegisterDataAdaptor<NetSuiteDataAdaptor>(DataAdaptorScope.BothFormats);
        }

        private void RegisterConnectionFormFactories()
        {
            // The three connection editor view models get factories that take a
            // ConnectionEditorViewModel under the name "parent"; the login view model's factory
            // below takes a NetSuiteDataConnection under "connection".
            Container.RegisterTypeFactory<ConnectionEditorViewModel, ViewNetSuiteConnectionViewModel>("parent");
            Container.RegisterTypeFactory<ConnectionEditorViewModel, AddNetSuiteConnectionViewModel>("parent");
            Container.RegisterTypeFactory<ConnectionEditorViewModel, EditNetSuiteConnectionViewModel>("parent");

            Container.RegisterTypeFactory<NetSuiteDataConnection, NetSuiteLogInViewModel>("connection");
        }

        private void RegisterConnectionFactory()
        {
            // ContainerControlledLifetimeManager keeps one ConnectionFactory per container, so the
            // DocumentClosingEvent handler registered next resolves to that same shared instance.
            Container.RegisterType<IConnectionFactory, ConnectionFactory>(new ContainerControlledLifetimeManager());
            RegisterHandler<DocumentClosingEvent, IConnectionFactory>();
            Container.RegisterTypeFactory<NetSuiteDataConnection>();
        }

        private void RegisterHandler<TEvent, THandler>()
            where TEvent : IDomainEvent
            where THandler : IHandles<TEvent>
        {
            // The handler is resolved through THandler each time, so it follows THandler's
            // lifetime. Because the registration name is always the literal "THandler", a later
            // call for the same TEvent replaces this one.
            Container.RegisterType<IHandles<TEvent>>("THandler", new InjectionFactory(x => x.Resolve<THandler>()));
        }
    }
}
