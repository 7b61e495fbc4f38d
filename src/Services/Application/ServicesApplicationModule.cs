/*
 * Prism module that fills the Unity container with the application services and then registers the
 * application settings. Initialize must run RegisterComponents before RegisterSettings, because
 * RegisterSettings resolves the settings container that RegisterComponents registers. In the same
 * way, the dialog service must be registered before the message box dialog is added to it.
 * Registrations without a lifetime manager give a new instance on each resolve, while those with
 * ContainerControlledLifetimeManager share one instance per container.
 */
using Common.Events;
using Unity;
using Unity.Lifetime;
using Unity.Injection;
using Unity.Resolution;
using Prism.Modularity;
using EnsureThat;
using Common.Reactive;
using Services.Application.Contracts;
using Services.Application.Contracts.Events;
using Services.Application.Contracts.Settings;
using Services.Application.Settings;
using Services.Application.Settings.Events;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Events;

namespace Services.Application
{
    public class ServicesApplicationModule : IModule
    {
        private readonly IUnityContainer _container;

        public ServicesApplicationModule(IUnityContainer container)
        {
            Ensure.That(container, nameof(container)).IsNotNull();

            _container = container;
        }

        public void Initialize()
        {
            RegisterComponents();
            RegisterSettings();
        }

        private void RegisterComponents()
        {
            _container.RegisterType<IFirstAvailableNameService, FirstAvailableNameService>();
            _container.RegisterType<IArchiveService, ArchiveService>();
            _container.RegisterType<ILegacyNamespacesService, LegacyNamespacesService>();
            _container.RegisterType<Contracts.MessageService.IMessageService, MessageService.MessageService>();
            _container.RegisterType<IPathSelectionService, PathSelectionService>();
            // Registered as a singleton for the container, so every resolver gets the same
            // instance.
            _container.RegisterType<IFileLockService, FileLockService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IFileFilterService, FileFilterService>();
            _container.RegisterType<ISchedulerProvider, SchedulerProvider>();
            _container.RegisterType<IUndoRedoService, UndoRedoService>();
            _container.RegisterType<IPolicyRegistrationService, PolicyRegistrationService>(new ContainerControlledLifetimeManager());
            RegisterApplicationSettingsServices();
            RegisterInteractionDialogService();
            RegisterInteractionDialogs();
        }

        private void RegisterApplicationSettingsServices()
        {
            _container.RegisterType<IApplicationSettingsContainer, ApplicationSettingsContainer>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IApplicationSettingsUpgradeService, ApplicationSettingsUpgradeService>(new ContainerControlledLifetimeManager());
            // Builds a decorator chain on each resolve. The plain save service is passed into the
            // fallback wrapper through the parameter named saveSettingsService, which must match
            // that constructor's parameter name. The result is then wrapped in the logging service
            // together with the Prism logger.
            _container.RegisterType<ISaveSettingsService>(new InjectionFactory(c =>
                new LoggingSaveSettingsService(c.Resolve<CitrixFallbackSaveSettingsService>(new ParameterOverride("saveSettingsService", c.Resolve<SaveSettingsService>())), c.Resolve<Prism.Logging.ILoggerFacade>())));
            // One factory is reused for all four saga registrations, so each handler interface
            // below resolves to the same singleton saga instance.
            InjectionFactory injectionFactory = new InjectionFactory(c => c.Resolve<SaveSettingsSaga>());
            _container.RegisterType<SaveSettingsSaga>(new ContainerControlledLifetimeManager());
            // Named registrations let several IHandles implementations coexist for one event type;
            // an unnamed registration would replace an earlier unnamed one.
            _container.RegisterType<IHandles<SettingsRegisteredEvent>>("SaveSettingsSaga", injectionFactory);
            _container.RegisterType<IHandles<SaveSettingsStartedEvent>>("SaveSettingsSaga", injectionFactory);
            _container.RegisterType<IHandles<SaveSettingsFinishedEvent>>("SaveSettingsSaga", injectionFactory);
            _container.RegisterType<IHandles<SaveSettingsCancelledEvent>>("SaveSettingsSaga", injectionFactory);
            _container.RegisterType<IHandles<ApplicationClosingEvent>, SaveSettingsOnApplicationCloseHandler>("SaveSettingsOnApplicationCloseHandler");
        }

        private void RegisterSettings()
        {
            // Needs the singleton registered in RegisterApplicationSettingsServices, so this must
            // run after RegisterComponents.
            IApplicationSettingsContainer container = _container.Resolve<IApplicationSettingsContainer>();
            container.Register(Properties.Settings.Default);
        }

        private void RegisterInteractionDialogService()
        {
            // Same pattern as the saga: the concrete singleton is exposed both as
            // IInteractionDialogService and as a handler of MainWindowLoadedEvent, so both resolve
            // to one instance.
            InjectionFactory interactionDialogServiceFactory = new InjectionFactory(x => x.Resolve<InteractionDialogService>());
            _container.RegisterType<InteractionDialogService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IInteractionDialogService>(interactionDialogServiceFactory);
            _container.RegisterType<IHandles<MainWindowLoadedEvent>>("InteractionDialogService", interactionDialogServiceFactory);
        }

        private void RegisterInteractionDialogs()
        {
            // The key "MessageBoxDialog" must match the key MessageService looks up. The dialog
            // sizes to its content, has a minimum size of 400 by 125, and cannot be resized.
            IInteractionDialogService interactionDialogService = _container.Resolve<IInteractionDialogService>();
            interactionDialogService.Register("MessageBoxDialog", new Prism.Interactivity.InteractionRequest.InteractionRequest<Prism.Interactivity.InteractionRequest.Notification>(), new Common.Interaction.InteractionDialogAction
            {
                DialogWindowContentType = typeof(MessageService.MessageBoxDialogView),
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                IsResizable = false,
                IsScrollViewerEnabled = false,
                DialogWindowMinHeight = 125.0,
                DialogWindowMinWidth = 400.0
            });
        }
    }
}
