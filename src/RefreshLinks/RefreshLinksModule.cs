/*
 * Registers the refresh-links services with the Unity container handed to this Prism module. The
 * constructor checks and stores the container, and Initialize calls RegisterServices.
 * RegisterServices adds display-name providers, a named handler for the synchronization-finished
 * event, message formatters, and interface-to-implementation mappings. Providers and formatters
 * are named registrations of one interface, so several implementations live side by side.
 * Formatters are keyed by SynchronizationType name and reached through a registered factory
 * delegate that resolves by that same name.
 */
using EnsureThat;
using Prism.Modularity;
using Unity;
using RefreshLinks.Contracts;
using RefreshLinks.Contracts.Services;
using RefreshLinks.Services;
using RefreshLinks.DisplayNameProviders;
using System;
using RefreshLinks.MessageFormatters;

namespace RefreshLinks
{
    /// <summary>
    /// Setup Unity IoC.
    /// </summary>
    public class RefreshLinksModule : IModule
    {
        private readonly IUnityContainer _container;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="container">Unity container</param>
        public RefreshLinksModule(IUnityContainer container)
        {
            // A null container fails here, at construction, rather than later inside Initialize.
            Ensure.That(container, nameof(container)).IsNotNull();
            _container = container;
        }

        /// <summary>
        /// Intialize the linksSyncMonitorContainer.
        /// </summary>
        public void Initialize()
        {
            RegisterServices();
        }

        private void RegisterServices()
        {
            RegisterDisplayNameProviders();
            // The handler is registered under a name, so it does not take over the default mapping
            // for this event-handler interface.
            _container.RegisterType<Common.Events.IHandles<RefreshLinksSynchronizationFinishedEvent>,
                SynchronizationReportingMonitorService>("SynchronizationReportingMonitorService");
            RegisterMessageFormatters();
            _container.RegisterType<IRefreshLinksService, RefreshLinksService>();
            _container.RegisterType<IDataAdaptorValuesSynchronizationService, DataAdaptorValuesSynchronizationService>();
            _container.RegisterType<IVersionChangeDetectService, VersionChangeDetectService>();
            _container.RegisterType<IVersionSynchronizationService, VersionSynchronizationService>();
            _container.RegisterType<ITypedDomainMemberVersionSynchronizationService, TypedDomainMemberVersionSynchronizationService>();
            _container.RegisterType<ICustomValidationRuleVersionSynchronizationService, CustomValidationRuleVersionSynchronizationService>();
            _container.RegisterType<IDataConnectionVersionSynchronizationService, DataConnectionVersionSynchronizationService>();
            _container.RegisterType<IMappingTableVersionSynchronizationService, MappingTableVersionSynchronizationService>();
        }

        private void RegisterDisplayNameProviders()
        {
            // Each provider is registered under its own class name. Unnamed registrations of one
            // interface would replace each other, leaving a single mapping. Named ones keep all
            // six and can be resolved together.
            _container.RegisterType<IDisplayNameProvider, CustomValidationRuleDisplayNameProvider>(nameof(CustomValidationRuleDisplayNameProvider));
            _container.RegisterType<IDisplayNameProvider, GenericDataConnectionDisplayNameProvider>(nameof(GenericDataConnectionDisplayNameProvider));
            _container.RegisterType<IDisplayNameProvider, MappingTableDisplayNameProvider>(nameof(MappingTableDisplayNameProvider));
            _container.RegisterType<IDisplayNameProvider, SegmentDisplayNameProvider>(nameof(SegmentDisplayNameProvider));
            _container.RegisterType<IDisplayNameProvider, FolderDisplayNameProvider>(nameof(FolderDisplayNameProvider));
            _container.RegisterType<IDisplayNameProvider, TypedDomainItemDisplayNameProvider>(nameof(TypedDomainItemDisplayNameProvider));
        }
        private void RegisterMessageFormatters()
        {
            // The key is the enum member's name, so SynchronizationType.MappingTable is stored
            // under "MappingTable". The delegate below builds its lookup key the same way.
            _container.RegisterType<IMessageFormatter, CustomValidationRuleMessageFormatter>(SynchronizationType.CustomValidationRule.ToString());
            _container.RegisterType<IMessageFormatter, GenericDataConnectionMessageFormatter>(SynchronizationType.GenericDataConnection.ToString());
            _container.RegisterType<IMessageFormatter, MappingTableMessageFormatter>(SynchronizationType.MappingTable.ToString());
            _container.RegisterType<IMessageFormatter, SegmentItemMessageFormatter>(SynchronizationType.SegmentItem.ToString());
            _container.RegisterType<IMessageFormatter, TypedDomainItemMessageFormatter>(SynchronizationType.TypedDomainItem.ToString());
            // The lambda captures the container and resolves on every call, not at registration.
            // So calling it with SynchronizationType.SegmentItem resolves the formatter registered
            // under "SegmentItem".
            _container.RegisterInstance<Func<SynchronizationType, IMessageFormatter>>(type => _container.Resolve<IMessageFormatter>(type.ToString()));
        }
    }
}
