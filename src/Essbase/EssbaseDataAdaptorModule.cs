/*
 * Wires the Essbase data adaptor into the host's Unity container and interaction dialog service
 * when the module initializes. The constructor keeps the settings container and dialog service,
 * and Initialize then runs the registration steps in a fixed sequence: settings, services, view
 * model and connection factories, the adaptor itself, remapping and dialogs. Several registrations
 * are Func factories that resolve a type through the container while overriding named constructor
 * arguments, so callers pass per-use values and Unity supplies the rest. The ADOMD and web
 * connection factories are shared per container and also handle the application-closing event.
 */
using Common.CustomInjections;
using Unity;
using Unity.Lifetime;
using Unity.Injection;
using Unity.Resolution;
using Services.Application.Contracts;
using Services.Application.Contracts.Settings;
using Services.Contracts.Data;
using Essbase.ConfigureParameters;
using Essbase.ConnectionFactories;
using Essbase.EssbaseLogInDialog;
using EnsureThat;
using System;
using Services.Contracts.Events;

namespace Essbase
{
    public class EssbaseDataAdaptorModule : DataAdaptors.Common.BaseClasses.DataAdaptorModuleBase
    {
        private readonly IApplicationSettingsContainer _applicationSettingsContainer;
        private readonly IInteractionDialogService _interactionDialogService;

        public EssbaseDataAdaptorModule(IUnityContainer unityContainer, IDataService dataService, IApplicationSettingsContainer applicationSettingsContainer, IInteractionDialogService interactionDialogService)
            : base(dataService, unityContainer)
        {
            // Only the settings container is checked here; the dialog service is stored as given
            // and is first used inside RegisterInteractions.
            Ensure.That(applicationSettingsContainer, nameof(applicationSettingsContainer)).IsNotNull();

            _applicationSettingsContainer = applicationSettingsContainer;
            _interactionDialogService = interactionDialogService;
        }

        /// <summary>
        /// Unity builds objects only when they are resolved, so most steps here need not precede
        /// the registrations they depend on; the order matters where the same type and name are
        /// registered twice, since the later Unity registration replaces the earlier one.
        /// </summary>
        public override void Initialize()
        {
            RegisterSettings();
            RegisterServices();
            RegisterEssbaseDataConnectionFactory();
            RegisterMultiAdaptorConfigurationViewModelFactories();

            // Offered in free and fixed format documents alike, as the other data adaptors are.
            RegisterDataAdaptor<EssbaseDataAdaptor>(DataAdaptorScope.BothFormats);

            RegisterRemapper();

            RegisterEssbaseConnectionFactories();

            RegisterEssbaseConnectionFormViewModelFactories();

            RegisterInteractions();
        }

        private void RegisterSettings()
        {
            // Hands this assembly's default Properties.Settings instance to the shared settings
            // container.
            _applicationSettingsContainer.Register(Properties.Settings.Default);
        }

        private void RegisterServices()
        {
            // These mappings use Unity's default transient lifetime, so each resolve of an
            // interface builds a new implementation instance.
            Container.RegisterType<IEssbaseEndpointService, EssbaseEndpointService>();
            Container.RegisterType<Essbase.RefreshLinks.IEssbaseRefreshLinksService, Essbase.RefreshLinks.EssbaseRefreshLinksService>();
            Container.RegisterType<Essbase.RefreshLinks.IEssbaseRefreshLinksConnectionService, Essbase.RefreshLinks.EssbaseRefreshLinksConnectionService>();
            Container.RegisterType<Services.IEssbasePathRestoringService, Essbase.Services.EssbasePathRestoringService>();
            Container.RegisterType<Services.IDataObjectCompleter, Essbase.Services.DataObjectCompleter>();
            Container.RegisterType<Services.IDataObjectValidator, Essbase.Services.DataObjectValidator>();
            Container.RegisterType<Services.IEssbaseCellReader, Essbase.Services.EssbaseCellReader>();
            Container.RegisterType<RefreshLinks.IAnchorGrouper, RefreshLinks.AnchorGrouper>();
            Container.RegisterType<RefreshLinks.IItemTableGrouper, RefreshLinks.ItemTableGrouper>();
            Container.RegisterType<RefreshLinks.IRefreshLinksCompleter, RefreshLinks.RefreshLinksCompleter>();
            Container.RegisterType<RefreshLinks.IRefreshLinksTableGroupSplitter, RefreshLinks.RefreshLinksTableGroupSplitter>();
            Container.RegisterType<RefreshLinks.IRefreshLinksValidator, RefreshLinks.RefreshLinksValidator>();
            Container.RegisterType<Essbase.Services.IDimensionCacheBuilder, Essbase.Services.DimensionCacheBuilder>();
            Container.RegisterType<IEssbaseConfigurationProvider, EssbaseConfigurationProvider>();
        }

        private void RegisterRemapper()
        {
            Container.RegisterType<Essbase.Remapping.IEssbaseAnchorRemapper, Essbase.Remapping.EssbaseAnchorRemapper>();
            Container.RegisterType<Essbase.Remapping.IEssbasePovsRemapper, Essbase.Remapping.EssbasePovsRemapper>();

            Container.RegisterType<Essbase.Remapping.IEssbaseMappingConnector, Essbase.Remapping.EssbaseMappingConnector>();

            Container
                .RegisterType<Essbase.Remapping.IEssbaseRemapper, Essbase.Remapping.EssbaseRemapper>();

            // The registered Func resolves IEssbaseRemapper with the caller's parameters injected
            // into the EssbaseRemapper constructor argument named remappingParameters. The key
            // must match that parameter name exactly, or the override is ignored and Unity tries
            // to build the argument itself. Each call yields a new remapper, and the lambda always
            // resolves from this module's Container.
            Container
                .RegisterInstance<Func<Essbase.Remapping.EssbaseRemappingParameters, Essbase.Remapping.IEssbaseRemapper>>(
                    parameters => Container.Resolve<Essbase.Remapping.IEssbaseRemapper>(
                        new ParameterOverrides { { "remappingParameters", parameters } }.OnType<Essbase.Remapping.EssbaseRemapper>()));

            // Same pattern with four overrides, each read from parameters when the Func is called,
            // not at registration. A null parameters object therefore fails on the first property
            // access. The keys oldConnection, newConnection, dimensionMigrationInfo and document
            // must match EssbaseMappingConnector's constructor argument names.
            Container
                .RegisterInstance<Func<Essbase.Remapping.EssbaseRemappingParameters,
                    Essbase.Remapping.IEssbaseMappingConnector>>(
                    parameters => Container.Resolve<Essbase.Remapping.IEssbaseMappingConnector>(
                        new ParameterOverrides
                        {
                            {"oldConnection", parameters.OldConnection},
                            {"newConnection", parameters.NewConnection},
                            {"dimensionMigrationInfo", parameters.DimensionMigrationInfo},
                            {"document", parameters.Document}
                        }.OnType<Essbase.Remapping.EssbaseMappingConnector>()));
        }

        private void RegisterEssbaseDataConnectionFactory()
        {
            Container.RegisterType<IEssbaseDataConnectionFactory, EssbaseDataConnectionFactory>();
        }
        
        private void RegisterEssbaseConnectionFormViewModelFactories()
        {
            Container.RegisterInstanceFactory<EssbaseConnectionEditorViewModel, EssbaseConnectionForm.AddEssbaseConnectionViewModel>("parent");
            Container.RegisterInstanceFactory<EssbaseConnectionEditorViewModel, EssbaseConnectionForm.EditEssbaseConnectionViewModel>("parent");
            Container.RegisterInstanceFactory<EssbaseConnectionEditorViewModel, EssbaseConnectionForm.ViewEssbaseConnectionViewModel>("parent");
        }
        
        private void RegisterMultiAdaptorConfigurationViewModelFactories()
        {
            RegisterEssbaseMultiAdaptorTableViewModelFactory();
        }

        private void RegisterEssbaseMultiAdaptorTableViewModelFactory()
        {
            // Registering the concrete type lets the Func below resolve it with overrides while
            // Unity fills any remaining constructor arguments.
            Container
                .RegisterType<EssbaseMultiAdaptorTableViewModel>();

            // Unlike the remapping Funcs, which are registered as instances capturing Container,
            // this Func is produced by an InjectionFactory and resolves through c, the container
            // doing the resolving. The overrides map Connection to conn, Parent to parent and
            // ShowTable to showTable on EssbaseMultiAdaptorTableViewModel.
            Container
                .RegisterType<Func<EssbaseMultiAdaptorTableViewModelParameters, EssbaseMultiAdaptorTableViewModel>>(
                    new InjectionFactory(
                        c => new Func<EssbaseMultiAdaptorTableViewModelParameters, EssbaseMultiAdaptorTableViewModel>(
                            parameters => c.Resolve<EssbaseMultiAdaptorTableViewModel>(
                                new ParameterOverrides
                                {
                                    { "conn", parameters.Connection },
                                    { "parent", parameters.Parent },
                                    { "showTable", parameters.ShowTable }
                                }.OnType<EssbaseMultiAdaptorTableViewModel>())
                        )
                    ));
        }

        private void RegisterEssbaseConnectionFactories()
        {
            // ContainerControlledLifetimeManager keeps one factory per container. Because the
            // handler registration below resolves the same interface, the closing-event handler is
            // that same instance, not a fresh one.
            Container.RegisterType<Essbase.ConnectionFactories.IAdomdConnectionFactory, Essbase.ConnectionFactories.AdomdConnectionFactory>(new ContainerControlledLifetimeManager());
            RegisterHandler<ApplicationClosingEvent, Essbase.ConnectionFactories.IAdomdConnectionFactory>();

            Container.RegisterType<Essbase.ConnectionFactories.IWebConnectionFactory, Essbase.ConnectionFactories.WebConnectionFactory>(new ContainerControlledLifetimeManager());
            RegisterHandler<ApplicationClosingEvent, Essbase.ConnectionFactories.IWebConnectionFactory>();
        }

        /// <summary>
        /// Registers IHandles&lt;TEvent&gt; under a name equal to the handler type's full name, so
        /// several handlers of one event can coexist as separate named registrations. For example,
        /// the two calls above give ApplicationClosingEvent two handlers, named
        /// "Essbase.ConnectionFactories.IAdomdConnectionFactory" and
        /// "Essbase.ConnectionFactories.IWebConnectionFactory". The factory resolves THandler, so
        /// the handler keeps whatever lifetime THandler was registered with.
        /// </summary>
        private void RegisterHandler<TEvent, THandler>()
            where TEvent : Common.Events.IDomainEvent
            where THandler : Common.Events.IHandles<TEvent> =>
            Container.RegisterType<Common.Events.IHandles<TEvent>>(typeof(THandler).FullName,
                new InjectionFactory(x => x.Resolve<THandler>()));

        private void RegisterInteractions()
        {
            // Each dialog is keyed by its view's full type name, the same string
            // RegisterConfirmationRequest builds.
            RegisterConfirmationRequest<SettingsDialog.ConfigureParametersDialog, ConfigureParametersDialogViewModel>();
            RegisterConfirmationRequest<EssbaseLogInDialog.EssbaseLogInView, EssbaseLogInDialog.EssbaseLogInViewModel>();
            
            Container.RegisterInstanceFactory<EssbaseDataConnection, EssbaseLogInViewModel>("connection");
        }

        /// <summary>
        /// Registers a dialog with the interaction service under TView's full type name. It pairs a
        /// new InteractionRequest carrying Confirmation&lt;TViewModel&gt; with an action that hosts
        /// TView as the window content.
        /// </summary>
        private void RegisterConfirmationRequest<TView, TViewModel>()
            where TView : System.Windows.Controls.ContentControl
            where TViewModel : Common.Interaction.ConfirmationDialogViewModelBase =>
            _interactionDialogService.Register(typeof(TView).FullName,
                new Prism.Interactivity.InteractionRequest.InteractionRequest<Common.Interaction.Confirmation<TViewModel>>(),
                new Common.Interaction.InteractionDialogAction()
                {
                    // The window sizes itself to the view in both directions, cannot be resized,
                    // and has no scroll viewer, so the view must fit its own content.
                    DialogWindowContentType = typeof(TView),
                    SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                    IsResizable = false,
                    IsScrollViewerEnabled = false
                });
    }
}
