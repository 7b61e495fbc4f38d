/*
 * Container for the report page's authority, entry point, extension import and extension parts,
 * resolved from Unity. It owns the XBRL output switch and the page's editability. Changing
 * IsXbrlOutputRequired publishes an event, which TaxonomyEntryPointViewModel uses to turn its
 * validation on or off. If the licensed taxonomy tree has no items two levels below the root,
 * construction makes the page read-only and turns XBRL output off. A template makes the page
 * read-only and copies its XBRL setting. Confirmation removes the subscriptions and, if accepted,
 * passes this object to the wizard service.
 */
using Dialogs.NewDocumentWizard.Events;
using Dialogs.NewDocumentWizard.Interfaces;
using Unity;
using Prism.Events;
using Services.Presentation.Contracts;
using Services.Serialization.Contracts.TaxonomyLoading;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using EnsureThat;
namespace Dialogs.NewDocumentWizard.ViewModels.ReportPageViewModels
{
    public sealed class XbrlDefaultAuthorityViewModel : PartsContainerViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly INewDocumentWizardTaxonomyService _newDocumentWizardTaxonomyService;
        private readonly INewDocumentWizardService _newDocumentWizardService;
        private readonly IApplicationModeState _applicationModeState;

        private bool _isEditable = true;
        private bool _isXbrlOutputRequired = true;

        public XbrlDefaultAuthorityViewModel(IUnityContainer unityContainer, IEventAggregator eventAggregator, INewDocumentWizardTaxonomyService newDocumentWizardTaxonomyService, INewDocumentWizardService newDocumentWizardService, IApplicationModeState applicationModeState, ILoadTaxonomyPackageCommand loadTaxonomyPackageCommand)
        {
            EnsureThat.Ensure.That(unityContainer, nameof(unityContainer)).IsNotNull();
            EnsureThat.Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();
            EnsureThat.Ensure.That(newDocumentWizardTaxonomyService, nameof(newDocumentWizardTaxonomyService)).IsNotNull();
            EnsureThat.Ensure.That(newDocumentWizardService, nameof(newDocumentWizardService)).IsNotNull();
            EnsureThat.Ensure.That(applicationModeState, nameof(applicationModeState)).IsNotNull();
            EnsureThat.Ensure.That(loadTaxonomyPackageCommand, nameof(loadTaxonomyPackageCommand)).IsNotNull();

            _eventAggregator = eventAggregator;
            _newDocumentWizardTaxonomyService = newDocumentWizardTaxonomyService;
            _newDocumentWizardService = newDocumentWizardService;
            _applicationModeState = applicationModeState;

            // The parts are resolved before InitializeMembers runs, so their constructors have
            // already subscribed to IsXbrlOutputRequiredChangedEvent when it may be published
            // there.
            Parts = new List<Common.ViewModelInfrastructure.ValidatableViewModel>
            {
                unityContainer.Resolve<AuthorityViewModel>(),
                unityContainer.Resolve<TaxonomyEntryPointViewModel>(),
                unityContainer.Resolve<ImportTaxonomyExtensionViewModel>(),
                unityContainer.Resolve<TaxonomyExtensionViewModel>(),
            };
            // Exposes only the ICommand from the injected package command.
            LoadTaxonomyPackageCommand = loadTaxonomyPackageCommand.Command;

            AttachHandlers();
            InitializeMembers();
        }

        public bool IsEditable
        {
            get => _isEditable;
            private set => SetValue(ref _isEditable, value, nameof(IsEditable));
        }

        public bool IsXbrlOutputRequired
        {
            get => _isXbrlOutputRequired;
            set
            {
                // The event is published only when SetValue returns true. Because the field starts
                // as true, setting it to false during construction does publish false.
                if (!SetValue(ref _isXbrlOutputRequired, value, nameof(IsXbrlOutputRequired)))
                {
                    return;
                }
                _eventAggregator.GetEvent<IsXbrlOutputRequiredChangedEvent>().Publish(value);
            }
        }

        public ApplicationMode ApplicationModeState => _applicationModeState.ApplicationMode;

        public ICommand LoadTaxonomyPackageCommand { get; }

        private void InitializeMembers()
        {
            var licensedTaxonomyRoot = _newDocumentWizardTaxonomyService.GetLicensedTaxonomyRoot();
            // Authorities sit below the root, and taxonomies sit below the authorities. A root
            // whose authorities all have no children gives an empty SelectMany, so the page is
            // disabled.
            if (licensedTaxonomyRoot != null && licensedTaxonomyRoot.Children.SelectMany(c => c.Children).Any())
            {
                return;
            }
            IsEditable = false;
            IsXbrlOutputRequired = false;
        }

        private void AttachHandlers()
        {
            _eventAggregator.GetEvent<TemplateChangedEvent>().Subscribe(OnTemplateChangedEventPublished);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Subscribe(OnIsWizardConfirmedEventPublished);
        }

        private void OnTemplateChangedEventPublished(Data.IRatDocument template)
        {
            // Clearing the template makes the page editable again but leaves IsXbrlOutputRequired
            // as it was.
            IsEditable = template == null;
            if (template == null)
            {
                return;
            }
            IsXbrlOutputRequired = template.AuthorSettings.IsXbrlOutputRequired;
        }

        private void OnIsWizardConfirmedEventPublished(bool isConfirmed)
        {
            _eventAggregator.GetEvent<TemplateChangedEvent>().Unsubscribe(OnTemplateChangedEventPublished);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Unsubscribe(OnIsWizardConfirmedEventPublished);

            if (!isConfirmed)
            {
                return;
            }
            // Runs only for an accepted wizard, after both handlers have been detached.
            _newDocumentWizardService.FillXbrlDefaultAuthorityViewModelData(this);
        }
    }
}
