using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Extensions;
using Common.Interaction;
using Data;
using GalveRia.Interfaces;
using Services.Contracts.CurrentDocument;
using TaxonomyData;

namespace GalveRia.TaxonomyExtension.ConfigureTable.Axes
{
    /// <summary>
    /// ViewModel for the add axis dialog.
    /// </summary>
    internal sealed partial class AddAxisViewModel 
        : ConfirmationDialogViewModelBase, IInteractionAware
    {
        /// <summary>
        /// Create a new instance of <see cref="AddAxisViewModel"/>.
        /// </summary>
        /// <param name="currentDocumentService">
        /// The current document service.
        /// </param>
        /// <param name="taxonomyViewModel">
        /// The taxonomy view model.
        /// </param>
        public AddAxisViewModel(ICurrentDocumentService currentDocumentService,
            ITaxonomyViewModel taxonomyViewModel)
        {
            // pass empty to control to use Axis* default values
            AddOrUpdateDefinitionNodeControlViewModel = 
                new AddOrUpdateDefinitionNodeControlViewModel(currentDocumentService,
                    taxonomyViewModel, 
                    string.Empty,
                    "axis");
        }

        /// <summary>
        /// Gets the view model for the definition node filter control.
        /// </summary>
        public AddOrUpdateDefinitionNodeControlViewModel AddOrUpdateDefinitionNodeControlViewModel { get; }

        /// <summary>
        /// The dialog opens in existing-axis mode.
        /// </summary>
        private bool _shouldAddExistingAxis = true;
        /// <summary>
        /// Indicates whether new or existing axis should be created or added.
        /// </summary>
        public bool ShouldAddExistingAxis
        {
            get { return _shouldAddExistingAxis; }
            set
            {
                SetValue(ref _shouldAddExistingAxis, value, nameof(ShouldAddExistingAxis));
            }
        }

        private string _searchText;
        /// <summary>
        /// Gets or sets the text to search for.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // The search only reruns when the text actually changes, not on reassigning the
                // same value.
                if (!SetValue(ref _searchText, value, nameof(SearchText)))
                {
                    return;
                }

                OnSearchTextChanged();
            }
        }

        private DefinitionNode _selectedNode;
        /// <summary>
        /// Gets or set the selected item.
        /// </summary>
        public DefinitionNode SelectedNode
        {
            get { return _selectedNode; }
            set
            {
                SetValue(ref _selectedNode, value, nameof(SelectedNode));
            }
        }

        private ApplicationTaxonomy _taxonomy;
        private ObservableCollection<IDimensionNode> _uniqueAxes;
        private ObservableCollection<IDimensionNode> _dimensions;

        /// <summary>
        /// Gets a list of all available axes.
        /// </summary>
        public ObservableCollection<IDimensionNode> UniqueAxes
        {
            get { return _uniqueAxes; }
            set
            {
                SetValue(ref _uniqueAxes, value, nameof(UniqueAxes));
            }
        }

        /// <summary>
        /// Determines whether it is allowed to confirm or not.
        /// </summary>
        /// <returns>A value indicating whether it is allowed to confirm or not.</returns>
        protected override bool CanConfirm()
        {
            // Because && binds tighter than ||, confirming is allowed either when an existing axis
            // is chosen and a node is selected, or when the new-axis form and its English label
            // both have no errors, whichever mode is active.
            return ShouldAddExistingAxis && SelectedNode != null ||
                   !AddOrUpdateDefinitionNodeControlViewModel.HasErrors &&
                   !AddOrUpdateDefinitionNodeControlViewModel.LabelInEnglishControlViewModel.HasErrors;
        }

        protected override void DoConfirm()
        {
            var selectedNode = SelectedNode;
            // A domain member may be picked from an expanded axis tree; it is swapped for the axis
            // whose name equals its DimensionId, so the dialog always confirms an axis node. First
            // throws if no such axis is in UniqueAxes.
            var selectedDomainMemberNode = selectedNode as DomainMemberNode;
            if (selectedDomainMemberNode != null)
                SelectedNode = (DefinitionNode) UniqueAxes.First(dim => dim.Name == selectedDomainMemberNode.DimensionId);

            base.DoConfirm();
        }

        /// <summary>
        /// Initializes the view using the specified parameters.
        /// </summary>
        /// <param name="interactionParams">
        /// The interaction params containing initialization parameters.
        /// </param>
        public void OnInteractionRequested(IInteractionParams interactionParams)
        {
            // Any other params type leaves the dialog uninitialised, with UniqueAxes still null.
            var parameters = interactionParams as AddAxisInteractionParams;
            if (parameters == null)
            {
                return;
            }

            _dimensions = parameters.Hypercube.Dimensions;
            _taxonomy = parameters.Taxonomy;
            UniqueAxes = new ObservableCollection<IDimensionNode>(GetAvailableAxes());
            // Each axis is expanded up front so its members show without the user opening every
            // node.
            foreach (var axis in UniqueAxes)
            {
                axis.ExpandAll();
            }

            // No axis is selected when every axis is already on the hypercube or the taxonomy has
            // none, leaving the dialog without a list to choose from.
            SelectedNode = UniqueAxes.FirstOrDefault() as DefinitionNode;
        }

        /// <summary>
        /// Offers only the axes whose display label holds every term of the search text.
        /// </summary>
        private void OnSearchTextChanged()
        {
            // Before the dialog is initialised there are no axes to filter.
            if (_taxonomy == null)
            {
                return;
            }

            UniqueAxes = new ObservableCollection<IDimensionNode>(GetAvailableAxes()
                .Where(axis => SearchText.DoesLabelContainSearchText(axis.DisplayLabel)));
        }

        // Only DimensionNode axes are offered, sorted by display label, and axes already on
        // the hypercube are removed, so an axis cannot be added twice to the same table.
        private IEnumerable<IDimensionNode> GetAvailableAxes() =>
            _taxonomy.GetAllUniqueAxes()
                .Where(axis => axis is DimensionNode)
                .OrderBy(n => n.DisplayLabel)
                .Except(_dimensions);
    }
}
