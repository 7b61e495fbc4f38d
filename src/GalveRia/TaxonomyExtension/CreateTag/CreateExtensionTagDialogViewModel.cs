/*
 * Drives the create-extension-tag dialog. The user either copies an existing monetary tag, found
 * by search text and filtered by period type, or switches to creating a new tag whose label starts
 * from the search text. OnInteractionRequested must run first: it picks the node whose properties
 * seed the dialog, loads candidate tags from other sections and creates the nested properties
 * model. The mode and selection setters write into that model. Confirmation needs this model's
 * copy validator and the nested model, with its English-label child, to report no errors.
 */
namespace GalveRia.TaxonomyExtension.CreateTag
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Common.Constants;
    using Common.Extensions;
    using Common.Interaction;
    using ChangeTagProperties;
    using Data;
    using FluentValidation;
    using Properties;
    using TaxonomyData;
    using TaxonomyData.Enums;
    using EnsureThat;
    using static EnsureThat.Ensure;

    internal sealed class CreateExtensionTagDialogViewModel : ConfirmationDialogViewModelBase, IInteractionAware
    {
        /// <summary>
        /// Returned from GetValidator, so this model's own errors come only from the copy-mode
        /// selection rule.
        /// </summary>
        private readonly CopyExistingTagValidator _copyExistingTagValidator;
        private readonly IChangeTagPropertiesViewModelMapper _changeTagPropertiesViewModelMapper;
        /// <summary>
        /// Invoked once per interaction, always with DisplayMode.Add.
        /// </summary>
        private readonly Func<TaxonomyNode, DisplayMode, ChangeTagPropertiesViewModel> _changeTagPropertiesViewModelFactory;
        private string _searchText;
        private bool _isInTagCreatingMode;
        private bool _shouldShowInstantPeriodTaxonomyNodes;
        private TaxonomyNode _selectedTaxonomyNode;
        /// <summary>
        /// Stays null until OnInteractionRequested loads it, and the search filter enumerates it.
        /// </summary>
        private IReadOnlyCollection<TaxonomyNode> _taxonomyNodes;
        private ChangeTagPropertiesViewModel _changeTagPropertiesViewModel;

        public CreateExtensionTagDialogViewModel(
            CopyExistingTagValidator copyExistingTagValidator,
            IChangeTagPropertiesViewModelMapper changeTagPropertiesViewModelMapper,
            Func<TaxonomyNode, DisplayMode, ChangeTagPropertiesViewModel> changeTagPropertiesViewModelFactory)
        {
            That(copyExistingTagValidator, nameof(copyExistingTagValidator)).IsNotNull();
            That(changeTagPropertiesViewModelMapper, nameof(changeTagPropertiesViewModelMapper)).IsNotNull();
            That(changeTagPropertiesViewModelFactory, nameof(changeTagPropertiesViewModelFactory)).IsNotNull();

            _copyExistingTagValidator = copyExistingTagValidator;
            _changeTagPropertiesViewModelMapper = changeTagPropertiesViewModelMapper;
            _changeTagPropertiesViewModelFactory = changeTagPropertiesViewModelFactory;
        }

        public bool IsInTagCreatingMode
        {
            get => _isInTagCreatingMode;

            set
            {
                if (!SetValue(ref _isInTagCreatingMode, value))
                {
                    return;
                }

                // Entering creating mode copies the search text into the label; leaving it does
                // not restore the previous label.
                if (_isInTagCreatingMode)
                {
                    ChangeTagPropertiesViewModel.Label = SearchText;
                }

                // This flag is what ChangeTagPropertiesViewModelValidator checks, so its rules
                // switch on exactly when the copy validator's rule switches off.
                ChangeTagPropertiesViewModel.IsEditingTaxonomyNodePropertiesEnabled = _isInTagCreatingMode;
                // Both validators' conditions depend on the mode, so everything is revalidated
                // after a switch.
                ValidateAllAsync();
            }
        }

        /// <summary>
        /// Whitespace-only text counts as empty.
        /// </summary>
        public bool IsSearchTextEmpty => string.IsNullOrWhiteSpace(SearchText);

        public string SearchText
        {
            get => _searchText;

            set
            {
                if (!SetValue(ref _searchText, value))
                {
                    return;
                }

                // The filtered list depends on the search text, so the view is told to re-read it.
                OnPropertyChanged(nameof(IsSearchTextEmpty));
                OnPropertyChanged(nameof(MonetaryTaxonomyNodesBySearchText));
            }
        }

        /// <summary>
        /// For a non-abstract properties node, candidates are filtered by period type, then ordered
        /// by balance relative to that node's balance, then by standard label. With a Debit node,
        /// for example, Debit tags come first, then Credit, then NotApplicable. An abstract node
        /// gets no period filter and only label order.
        /// </summary>
        public IEnumerable<TaxonomyNode> MonetaryTaxonomyNodesBySearchText
        {
            get
            {
                // This node is abstract only when GetTaxonomyNodeForSettingProperties found no
                // monetary descendant.
                if (!TaxonomyNodeForSettingProperties.IsAbstract)
                {
                    var tagBalanceComparator = new TagBalanceComparator(TaxonomyNodeForSettingProperties.Balance);
                    return GetTaxonomyNodesElements()
                        .Where(DoesTaxonomyNodeCorrespondToFilters)
                        .OrderBy(n => n.Balance, tagBalanceComparator)
                        .ThenBy(n => n.StandardLabel);
                }

                return GetTaxonomyNodesElements().OrderBy(n => n.StandardLabel);
            }
        }

        public TaxonomyNode SelectedTaxonomyNode
        {
            get => _selectedTaxonomyNode;

            set
            {
                if (!SetValue(ref _selectedTaxonomyNode, value))
                {
                    return;
                }

                // A chosen node's properties are copied into the nested model; clearing the
                // selection only clears the label.
                if (_selectedTaxonomyNode != null)
                {
                    _changeTagPropertiesViewModelMapper.Map(_selectedTaxonomyNode, ChangeTagPropertiesViewModel);
                }
                else
                {
                    ChangeTagPropertiesViewModel.ClearLabel();
                }

                // Revalidation is needed because the copy validator requires a selection.
                ValidateAllAsync();
            }
        }

        public bool ShouldShowInstantPeriodTaxonomyNodes
        {
            get => _shouldShowInstantPeriodTaxonomyNodes;

            set
            {
                if (!SetValue(ref _shouldShowInstantPeriodTaxonomyNodes, value))
                {
                    return;
                }

                // Both the period filter and the radio-button text depend on this flag.
                OnPropertyChanged(nameof(MonetaryTaxonomyNodesBySearchText));
                OnPropertyChanged(nameof(UseExistingTagText));
            }
        }

        public string UseExistingTagText => ShouldShowInstantPeriodTaxonomyNodes
            ? Resources.CreateExtensionTagDialogViewCopyTagInstantRadioButtonContent
            : Resources.CreateExtensionTagDialogViewCopyTagMovementRadioButtonContent;

        public TaxonomyNode BaseTaxonomyNode { get; private set; }

        public TaxonomyNode TaxonomyNodeForSettingProperties { get; private set; }

        public ChangeTagPropertiesViewModel ChangeTagPropertiesViewModel
        {
            get => _changeTagPropertiesViewModel;
            set => SetValue(ref _changeTagPropertiesViewModel, value);
        }

        public void OnInteractionRequested(IInteractionParams interactionParams)
        {
            // Parameters of any other type are ignored, leaving the dialog uninitialised.
            if (!(interactionParams is CreateExtensionTagDialogInteractionParams dialogInteractionParams))
            {
                return;
            }

            var (taxonomy, taxonomyNode) = (dialogInteractionParams.Taxonomy, dialogInteractionParams.TaxonomyNode);
            BaseTaxonomyNode = taxonomyNode;
            // An abstract base node is replaced by its first monetary descendant when one exists.
            TaxonomyNodeForSettingProperties = GetTaxonomyNodeForSettingProperties(taxonomyNode);
            // An Instant node shows instant candidates; a node with any other period type shows
            // duration candidates.
            ShouldShowInstantPeriodTaxonomyNodes = TaxonomyNodeForSettingProperties.PeriodType == PeriodType.Instant;
            InitializeTaxonomyNodesCollection(taxonomy);
            // The view read the list before the parameters came; the period filter may not have
            // changed, so the filled list is announced here.
            OnPropertyChanged(nameof(MonetaryTaxonomyNodesBySearchText));
            // The nested model is created here, and the IsInTagCreatingMode and
            // SelectedTaxonomyNode setters dereference it, so they depend on this call having run.
            ChangeTagPropertiesViewModel = _changeTagPropertiesViewModelFactory.Invoke(TaxonomyNodeForSettingProperties, DisplayMode.Add);

            ValidateAllAsync();
        }

        protected override IValidator GetValidator()
        {
            return _copyExistingTagValidator;
        }

        protected override bool CanConfirm()
        {
            // The view's OK button asks before OnInteractionRequested has created the properties.
            return ChangeTagPropertiesViewModel != null &&
                   !ChangeTagPropertiesViewModel.HasErrors &&
                   !ChangeTagPropertiesViewModel.LabelInEnglishControlViewModel.HasErrors &&
                   !HasErrors;
        }

        private IEnumerable<TaxonomyNode> GetTaxonomyNodesElements()
        {
            // Only the search text is applied here, so the period filter and ordering are left to
            // the caller.
            return _taxonomyNodes.Where(n => SearchText.DoesLabelContainSearchText(n.StandardLabel));
        }

        /// <summary>
        /// Nodes whose period type is neither the chosen one nor its counterpart are always
        /// excluded.
        /// </summary>
        private bool DoesTaxonomyNodeCorrespondToFilters(TaxonomyNode node)
        {
            return ShouldShowInstantPeriodTaxonomyNodes
                ? node.PeriodType == PeriodType.Instant
                : node.PeriodType == PeriodType.Duration;
        }

        private static TaxonomyNode GetTaxonomyNodeForSettingProperties(TaxonomyNode baseTaxonomyNode)
        {
            return baseTaxonomyNode.IsAbstract
                ? TryGetFirsMonetaryTaxonomyNode(baseTaxonomyNode.Children) ?? baseTaxonomyNode
                : baseTaxonomyNode;
        }

        /// <summary>
        /// Searches level by level: every node at one depth is checked before any grandchild. For
        /// example, with children [A (non-monetary, with monetary child X), B (monetary)], B is
        /// returned, not X. When a level has no children, the result is null.
        /// </summary>
        private static TaxonomyNode TryGetFirsMonetaryTaxonomyNode(IReadOnlyCollection<TaxonomyNode> taxonomyNodes)
        {
            foreach (TaxonomyNode node in taxonomyNodes)
            {
                if (XbrliItemTypeNames.IsMonetaryBased(node.Type))
                {
                    return node;
                }
            }

            var children = taxonomyNodes.SelectMany(tn => tn.Children).ToList();

            return children.Any() ? TryGetFirsMonetaryTaxonomyNode(children) : null;
        }

        private void InitializeTaxonomyNodesCollection(ApplicationTaxonomy taxonomy)
        {
            // Candidates come from sections other than the base node's and are made distinct by
            // element name. ToList snapshots them so that later filters enumerate a fixed list.
            _taxonomyNodes = taxonomy.GetMonetaryTagsDistinctByElementNameExcludingSection(BaseTaxonomyNode.GetSectionNode().Id).ToList();
        }
    }
}
