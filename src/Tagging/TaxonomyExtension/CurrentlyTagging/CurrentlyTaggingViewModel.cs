/*
 * Tracks whether taxonomy-extension tagging applies to the open document and which extension
 * section is being tagged. An active-taxonomy change reads the support flag and section nodes from
 * the new taxonomy, re-notifies visibility and preselects the first section. A document change
 * only re-notifies visibility. Setting SelectedSection publishes a
 * CurrentlyTaggingSectionChangedEvent with the section code, but only when SetValue reports a real
 * change.
 */
namespace Tagging.TaxonomyExtension.CurrentlyTagging
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Linq;

    using Data;
    using Data.Events;

    using Common;
    using Common.Collections;
    using Common.Events;
    using Common.Extensions;
    using Common.ViewModelInfrastructure;

    using TaxonomyData;

    using EnsureThat;

    using Services.Contracts.CurrentDocument;
    using Services.Contracts.Events;

    using Tagging.Contracts.TaxonomyExtension;

    #endregion

    /// <summary>
    /// View model that contains information about the taxonomy node currently being tagged.
    /// </summary>
    public sealed class CurrentlyTaggingViewModel : ViewModel, ICurrentlyTaggingStateService,
                                                    IHandles<CurrentDocumentChangedEvent>, IHandles<ActiveTaxonomyChangedEvent>
    {
        #region Fields and Properties

        private readonly ICurrentDocumentService _currentDocumentService;

        private bool _isTaxonomyExtenstionSupported;

        private IReadOnlyCollection<TaxonomyNode> _extensionSections = new List<TaxonomyNode>();
        private TaxonomyNode _selectedSection;

        /// <summary>
        /// Computed with no backing field, so it raises no notification on its own; both Handle
        /// methods call OnPropertyChanged for it explicitly.
        /// </summary>
        public bool IsVisible => IsTaxonomyExtensionSupported && _currentDocumentService.CurrentDocument != null;

        public bool IsTaxonomyExtensionSupported
        {
            get => _isTaxonomyExtenstionSupported;
            set => SetValue(ref _isTaxonomyExtenstionSupported, value);
        }

        public IReadOnlyCollection<TaxonomyNode> ExtensionSections
        {
            get => _extensionSections;
            set => SetValue(ref _extensionSections, value);
        }

        public TaxonomyNode SelectedSection
        {
            get => _selectedSection;
            set
            {
                // Assigning the node that is already selected publishes no section-changed event.
                if (!SetValue(ref _selectedSection, value))
                {
                    return;
                }

                DomainEvents.Raise(new CurrentlyTaggingSectionChangedEvent(SelectedSectionCode));
            }
        }

        /// <summary>
        /// Null while no section is selected.
        /// </summary>
        public string SelectedSectionCode => SelectedSection?.GetSectionCode();

        #endregion

        #region Constructors and Destructors

        public CurrentlyTaggingViewModel(ICurrentDocumentService currentDocumentService)
        {
            EnsureArg.IsNotNull(currentDocumentService);
            _currentDocumentService = currentDocumentService;
        }

        #endregion

        #region Implementation of IHandles<CurrentDocumentChangedEvent>

        public void Handle(CurrentDocumentChangedEvent args)
        {
            OnPropertyChanged(nameof(IsVisible));
        }

        #endregion

        #region Implementation of IHandles<ActiveTaxonomyChangedEvent>

        public void Handle(ActiveTaxonomyChangedEvent activeTaxonomyChangedEvent)
        {
            var taxonomy = activeTaxonomyChangedEvent.Taxonomy;
            // A null taxonomy counts as unsupported, which hides the view.
            IsTaxonomyExtensionSupported = taxonomy?.IsTaxonomyExtensionSupported ?? false;
            OnPropertyChanged(nameof(IsVisible));
            // A null taxonomy yields an empty collection, so ExtensionSections is never null after
            // this line.
            ExtensionSections = taxonomy?.ExtensionSectionNodes.ToReadOnly() ?? CollectionEx.Empty<TaxonomyNode>();

            // With no sections, SelectedSection keeps whatever value it had before; it is not
            // cleared.
            if (ExtensionSections.IsEmpty())
            {
                return;
            }

            // Goes through the setter, so a different first section publishes a
            // CurrentlyTaggingSectionChangedEvent.
            SelectedSection = ExtensionSections.First();
        }

        #endregion
    }
}
