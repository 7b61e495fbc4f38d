/*
 * Registers the recent-documents feature when Prism calls Initialize; the constructor only
 * validates and stores its dependencies. Initialize registers settings, the view, view models,
 * services and a view-model factory in that order. The store and both collection view models are
 * container singletons, so every consumer shares one item source and one pair of lists.
 */
using System.Windows;
using Common.CustomInjections;
using Common.Events;
using EnsureThat;
using Prism.Modularity;
using RecentDocuments.Contracts;
using RecentDocuments.Contracts.Events;
using RecentDocuments.Services;
using RecentDocuments.Views;
using RecentDocuments.ViewModels;
using Services.Application.Contracts.Settings;
using Unity;
using Unity.Lifetime;

namespace RecentDocuments
{
    public class RecentDocumentsModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IApplicationSettingsContainer _applicationSettingsContainer;
        private readonly IApplicationSettingsUpgradeService _applicationSettingsUpgradeService;

        public RecentDocumentsModule(IUnityContainer container,
            IApplicationSettingsContainer applicationSettingsContainer, 
            IApplicationSettingsUpgradeService applicationSettingsUpgradeService)
        {
            Ensure.That(container, nameof(container))
                .IsNotNull();

            Ensure.That(applicationSettingsContainer, nameof(applicationSettingsContainer))
                .IsNotNull();

            Ensure.That(applicationSettingsUpgradeService, nameof(applicationSettingsUpgradeService))
                .IsNotNull();

            _container = container;
            _applicationSettingsContainer = applicationSettingsContainer;
            _applicationSettingsUpgradeService = applicationSettingsUpgradeService;
        }

        public void Initialize()
        {
            RegisterSettings();
            RegisterViews();
            RegisterViewModels();
            RegisterServices();
            RegisterFactories();
        }

        private void RegisterSettings()
        {
            // Registers the shared Settings.Default instance, which holds the maximum count and
            // the stored recent-documents string.
            _applicationSettingsContainer.Register(Properties.Settings.Default);
        }

        private void RegisterViews()
        {
            // Registered as object under a string name, so the view can be resolved by that name
            // alone.
            _container.RegisterType<object, RecentDocumentsAndPlacesView>("RecentDocumentsAndPlacesView");
        }

        private void RegisterViewModels()
        {
            // Container-controlled lifetime gives one instance per container, so the change
            // monitor refreshes the same collections that the combined view model shows.
            _container.RegisterType<IRecentDocumentCollectionViewModel, ViewModels.RecentDocumentCollectionViewModel>(
                new ContainerControlledLifetimeManager());
            _container.RegisterType<IRecentPlaceCollectionViewModel, ViewModels.RecentPlaceCollectionViewModel>(
                new ContainerControlledLifetimeManager());
        }

        private void RegisterServices()
        {
            // One store per container lets both collection view models read the same items; the
            // service and serializer below are created afresh on each resolve.
            _container.RegisterType<IRecentDocumentsStore, RecentDocumentsStore>(
                new ContainerControlledLifetimeManager());

            _container.RegisterType<IRecentDocumentsService, RecentDocumentsService>();
            _container.RegisterType<IRecentDocumentsSerializer, RecentDocumentsSerializer>();

            // Named registrations let several IHandles implementations for the same event type sit
            // side by side.
            _container.RegisterType<IHandles<Events.RecentDocumentsChangedEvent>, RecentDocumentsMonitor>(
                nameof(RecentDocumentsMonitor));

            _container.RegisterType<IHandles<LocationOpenRequestedEvent>, LocationOpenRequestedHandler>(
                nameof(LocationOpenRequestedHandler));
        }

        private void RegisterFactories()
        {
            _container.RegisterInstanceFactory<IRecentDocumentsAndPlacesViewModel, RecentDocumentsAndPlacesViewModel>();
        }
    }
}
