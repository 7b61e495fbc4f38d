/*
 * Reporting-module section of the fixed-format report page. It groups the authority and taxonomy
 * entry-point parts, resolved from Unity, and exposes the current application mode and the command
 * for loading a taxonomy package.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Common.ViewModelInfrastructure;
using Data;
using DocumentCreationInfrastructure.ViewModels;
using EnsureThat;
using Unity;
using Services.Presentation.Contracts;
using Services.Serialization.Contracts.TaxonomyLoading;

namespace Dialogs.NewDocumentWizard.ViewModels.ReportPageViewModels
{
    public class ReportingModuleViewModel : PartsContainerViewModel
    {
        private readonly IApplicationModeState _applicationModeState;

        public ReportingModuleViewModel(
            IUnityContainer unityContainer,
            IApplicationModeState applicationModeState,
            ILoadTaxonomyPackageCommand loadTaxonomyPackageCommand)
        {
            Ensure.That(unityContainer).IsNotNull();
            Ensure.That(applicationModeState).IsNotNull();
            Ensure.That(loadTaxonomyPackageCommand).IsNotNull();

            _applicationModeState = applicationModeState;

            Parts = new List<ValidatableViewModel>
            {
                unityContainer.Resolve<AuthorityViewModel>(),
                unityContainer.Resolve<TaxonomyEntryPointViewModel>()
            };

            // Only the injected wrapper's Command object is kept.
            LoadTaxonomyPackageCommand = loadTaxonomyPackageCommand.Command;
        }

        /// <summary>
        /// Read from the state service on every get; this class raises no change notification for
        /// it.
        /// </summary>
        public ApplicationMode ApplicationModeState => _applicationModeState.ApplicationMode;

        public ICommand LoadTaxonomyPackageCommand { get; }
    }
}
