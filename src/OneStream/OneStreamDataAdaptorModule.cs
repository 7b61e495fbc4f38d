/*
 * Wires the OneStream adaptor into the Unity container when the host initializes the module. It
 * registers the settings, the connection factory, factories for the editor, log-in, binding and
 * multi-adaptor view models, three confirmation dialogs, the services and finally the data
 * adaptor. Several registrations use constructor parameter names as override keys, so those
 * strings must match the view model constructors. The connection factory and the binding service
 * are container-wide singletons; the other services use Unity's default per-resolve lifetime.
 */
namespace OneStream
{
    using System;

    using Unity;
    using Unity.Lifetime;
    using Unity.Injection;
    using Unity.Resolution;

    using DataAdaptors.Common.BaseClasses;

    using EnsureThat;

    using Prism.Interactivity.InteractionRequest;

    using global::Services.Application.Contracts;
    using global::Services.Application.Contracts.Settings;
    using global::Services.Contracts.Data;

    using Bindings;

    using Common;
    using Common.CustomInjections;
    using Common.Interaction;
    using Common.Properties;

    using DataConnectionEditor;
    using LogIn;
    using Models;
    using MultiDataAdaptorConfiguration;
    using Services;
    using SetPovDefaults;

    public sealed class OneStreamDataAdaptorModule : DataAdaptorModuleBase
    {
        private readonly IApplicationSettingsContainer _applicationSettingsContainer;
        private readonly IInteractionDialogService _interactionDialogService;

        public OneStreamDataAdaptorModule(IUnityContainer unityContainer, IDataService dataService, IApplicationSettingsContainer applicationSettingsContainer, IInteractionDialogService interactionDialogService)
            : base(dataService, unityContainer)
        {
            EnsureArg.IsNotNull(applicationSettingsContainer, nameof(applicationSettingsContainer));
            EnsureArg.IsNotNull(interactionDialogService, nameof(interactionDialogService));

            _applicationSettingsContainer = applicationSettingsContainer;
            _interactionDialogService = interactionDialogService;
        }

        /// <summary>
        /// Registers in a fixed sequence that ends with the data adaptor, after the settings,
        /// factories, dialogs and services are in place.
        /// </summary>
        public override void Initialize()
        {
            RegisterSettings();
            RegisterConnectionFactory();
            RegisterConnectionFormFactories();
            RegisterInteractionRequests();
            RegisterServices();
            RegisterDataAdaptors();
        }

        private void RegisterSettings() => _applicationSettingsContainer.Register(Settings.Default);

        /// <summary>
        /// One factory instance is shared across the container, so each resolve of the factory
        /// interface returns the same object.
        /// </summary>
        private void RegisterConnectionFactory() => Container.RegisterType<IDataConnectionFactory<OneStreamDataConnection>, DataConnectionFactory<OneStreamDataConnection>>(new ContainerControlledLifetimeManager());

        private void RegisterConnectionFormFactories()
        {
            // The string names the constructor parameter that receives the factory argument; for
            // each of the three editor view models, the DataConnectionEditorViewModel is passed in
            // as parent.
            Container.RegisterTypeFactory<DataConnectionEditorViewModel, ViewDataConnectionViewModel>("parent");
            Container.RegisterTypeFactory<DataConnectionEditorViewModel, AddDataConnectionViewModel>("parent");
            Container.RegisterTypeFactory<DataConnectionEditorViewModel, EditDataConnectionViewModel>("parent");

            // "connection" matches the name of LogInViewModel's constructor parameter, so the
            // factory's argument becomes the dialog's connection.
            Container.RegisterTypeFactory<OneStreamDataConnection, LogInViewModel>("connection");

            Container.RegisterTypeFactory<CreateBindingViewModel>();

            Container.RegisterTypeFactory<MultiAdaptorConfigurationViewModel>();
            // Registers a delegate that resolves MultiAdaptorTableViewModel and fills its conn,
            // parent and showTable constructor parameters from the parameter object. OnType limits
            // these overrides to that type, so dependencies resolved along the way are not
            // affected.
            Container.RegisterType<Func<MultiAdaptorTableViewModelParameters, MultiAdaptorTableViewModel>>(
                new InjectionFactory(c => new Func<MultiAdaptorTableViewModelParameters, MultiAdaptorTableViewModel>(
                        parameters => c.Resolve<MultiAdaptorTableViewModel>(
                            new ParameterOverrides
                            {
                                { "conn", parameters.Connection },
                                { "parent", parameters.Parent },
                                { "showTable", parameters.ShowTable }
                            }.OnType<MultiAdaptorTableViewModel>()))));
        }

        private void RegisterInteractionRequests()
        {
            // These keys identify each dialog in the interaction dialog service;
            // OneStreamLogInDialog pairs LogInView with LogInViewModel.
            RegisterConfirmationRequest<SetPOVDefaultsView, SetPovDefaultsViewModel>("OneStreamSetPovDefaultsDialog");
            RegisterConfirmationRequest<LogInView, LogInViewModel>("OneStreamLogInDialog");
            RegisterConfirmationRequest<CreateBindingView, CreateBindingViewModel>("OneStreamCreateBindingViewDialog");
        }

        private void RegisterConfirmationRequest<TView, TViewModel>(string key)
            where TView : System.Windows.Controls.ContentControl
            where TViewModel : ConfirmationDialogViewModelBase
        {
            // Each key gets its own InteractionRequest carrying a Confirmation of the view model.
            // The request is shown in a window that sizes to its content, with resizing and
            // scrolling turned off.
            _interactionDialogService.Register(
                key,
                new InteractionRequest<Confirmation<TViewModel>>(),
                new InteractionDialogAction
                {
                    DialogWindowContentType = typeof(TView),
                    SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                    IsResizable = false,
                    IsScrollViewerEnabled = false
                });
        }

        private void RegisterServices()
        {
            Container.RegisterType<IRefreshLinksService, RefreshLinksService>();
            // Only the binding service gets a container-controlled lifetime in this group; the
            // rest are resolved anew each time.
            Container.RegisterType<Bindings.IBindingService, Bindings.BindingService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IAzureAdService, AzureAdService>();
            // IRestApiService resolves to the token-refreshing REST client.
            Container.RegisterType<IRestApiService, RestApiServiceWithTokenRefreshing>();
            Container.RegisterType<IOneStreamApiService, OneStreamApiService>();
            Container.RegisterType<IMemberResolvingService, MemberResolvingService>();
            Container.RegisterType<ICellReader, CellReader>();
            Container.RegisterType<ICellBufferReader, CellBufferReader>();
            Container.RegisterType<ICellBatchReader, CellBatchReader>();
        }

        private void RegisterDataAdaptors()
        {
            // BothFormats is the DataAdaptorScope value used to register the adaptor.
            RegisterDataAdaptor<OneStreamDataAdaptor>(DataAdaptorScope.BothFormats);
        }
    }
}
