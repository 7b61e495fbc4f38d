/*
 * Holds the editable properties of a taxonomy tag: a report-language label, an English label with
 * its derived technical name, a balance type, a period type, and the monetary tags it is anchored
 * to as wider or narrower. The constructor seeds these from the TaxonomyNode, builds the full set
 * of anchoring candidates once, and in edit mode restores the saved anchoring selections.
 * AnchoringNodes and AnchoringHierarchy are recomputed from that set on every read, and setters
 * raise change notifications for them. Validation is delegated to the injected validator, and the
 * English-label child view model gets its own uniqueness check.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Common.Extensions;
using Common.Helpers;
using Common.ViewModelInfrastructure;
using Data;
using EnsureThat;
using FluentValidation;
using MoreLinq;
using GalveRia.Interfaces;
using GalveRia.TaxonomyExtension.CreateTag;
using GalveRia.TaxonomyExtension.Models;
using Services.Contracts.CurrentDocument;
using TaxonomyData;
using TaxonomyData.Enums;

namespace GalveRia.TaxonomyExtension.ChangeTagProperties
{
    internal sealed class ChangeTagPropertiesViewModel : ValidatableViewModel
    {
        #region Constructors and Destructors

        /// <summary>
        /// The arguments that are checked for null are dereferenced right away; the validator is
        /// only stored, and is first used by the closure and by GetValidator.
        /// </summary>
        public ChangeTagPropertiesViewModel(
            ChangeTagPropertiesViewModelValidator changeTagPropertiesViewModelValidator,
            ICurrentDocumentService currentDocumentService,
            ITaxonomyViewModel taxonomyViewModel,
            TaxonomyNode taxonomyNode,
            DisplayMode displayMode)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(taxonomyViewModel, nameof(taxonomyViewModel)).IsNotNull();
            Ensure.That(taxonomyNode, nameof(taxonomyNode)).IsNotNull();

            _extensionPrefix = currentDocumentService.CurrentDocument.AuthorSettings.GetExtensionPrefixOrDefault();
            this._changeTagPropertiesViewModelValidator = changeTagPropertiesViewModelValidator;
            this.DisplayMode = displayMode;
            Taxonomy = taxonomyViewModel.CurrentTaxonomy;
            TaxonomyNode = taxonomyNode;

            // This delegate is the uniqueness check for the English label. A blank label passes.
            // Any other label is checked by the validator against the taxonomy, together with the
            // node's original English label and the child's trimmed Name.
            LabelInEnglishControlViewModel = new LabelInEnglishControlViewModel(this._extensionPrefix,
                                                                                Taxonomy,
                                                                                (vm, label) =>
                                                                                string.IsNullOrWhiteSpace(label) ||
                                                                                this._changeTagPropertiesViewModelValidator
                                                                                    .IsUniqueNodeName(DisplayMode,
                                                                                               Taxonomy,
                                                                                               TaxonomyNode,
                                                                                               TaxonomyNode.LabelInEnglish,
                                                                                               label,
                                                                                               vm.Name?.Trim()));

            LabelInEnglishControlViewModel.PropertyChanged += OnLabelInEnglishControlViewModelPropertyChanged;

            // Abstract nodes keep both types null. Fields are assigned instead of the setters
            // because SelectedPeriodType's setter clears selections in NonFilteredAnchoringNodes,
            // which is still null at this point, so it would throw.
            if (!taxonomyNode.IsAbstract)
            {
                _selectedBalanceType = taxonomyNode.Balance;
                _selectedPeriodType = taxonomyNode.PeriodType;
            }
            // This must run before IsEditingTaxonomyNodePropertiesEnabled is set below, so that
            // the restored selections already exist when that setter runs.
            InitializeAnchoringNodes();

            if (DisplayMode == DisplayMode.Edit)
            {
                LabelInEnglishControlViewModel.LabelInEnglish = taxonomyNode.LabelInEnglish;

                // This goes through the setter. When the node was manually created, the value
                // changes from false to true, which turns on English-label validation and
                // revalidates; the saved selections are kept. Otherwise the value stays false, the
                // setter returns early, and nothing is cleared.
                IsEditingTaxonomyNodePropertiesEnabled = taxonomyNode.IsManuallyCreated;

                // Assigning the fields skips the Label setter, so the stored Name is not replaced
                // by one derived from the label.
                _label = taxonomyNode.DisplayLabel;
                _name = taxonomyNode.Name;
            }

            // In create mode the flag stays false, so English-label validation starts disabled.
            LabelInEnglishControlViewModel.ShouldValidate = IsEditingTaxonomyNodePropertiesEnabled;

            // Runs a single full validation after all state has been seeded directly into fields.
            ValidateAllAsync();
        }

        #endregion

        #region Public Properties

        public ObservableCollection<BalanceType> BalanceTypes { get; } = EnumHelper.AsList<BalanceType>().ToObservableCollection();
        public LabelInEnglishControlViewModel LabelInEnglishControlViewModel { get; }

        /// <summary>
        /// Turning editing off clears every anchoring selection and disables English-label
        /// validation. Either change triggers a full revalidation, and setting the same value does
        /// nothing.
        /// </summary>
        public bool IsEditingTaxonomyNodePropertiesEnabled
        {
            get { return _isEditingTaxonomyNodePropertiesEnabled; }
            set
            {
                if (!SetValue(ref _isEditingTaxonomyNodePropertiesEnabled, value))
                {
                    return;
                }

                LabelInEnglishControlViewModel.ShouldValidate = _isEditingTaxonomyNodePropertiesEnabled;

                if (!_isEditingTaxonomyNodePropertiesEnabled)
                {
                    ClearAnchoringNodesSelection();
                }

                ValidateAllAsync();
            }
        }

        public ObservableCollection<PeriodType> PeriodTypes { get; } = new ObservableCollection<PeriodType>(EnumHelper.AsList<PeriodType>());
        public ApplicationTaxonomy Taxonomy { get; }
        public TaxonomyNode TaxonomyNode { get; }
        public DisplayMode DisplayMode { get; }

        /// <summary>
        /// While no English label is given, each label change regenerates Name from this label, the
        /// extension prefix and the taxonomy language. Any change also refreshes the hierarchy,
        /// whose root tag node shows this label.
        /// </summary>
        public string Label
        {
            get { return _label; }
            set
            {
                if (!SetAndValidateValue(ref _label, value))
                {
                    return;
                }

                if (string.IsNullOrWhiteSpace(LabelInEnglishControlViewModel.LabelInEnglish))
                {
                    Name = TaxonomyElementNameHelper.CreateNameFromLabel(_label, _extensionPrefix, Taxonomy.Language);
                }

                UpdateAnchoringHierarchy();
            }
        }

        public string StandardLabelTextBlockText => IsNonDefaultLanguageSelected
                                                        ? Properties.Resources.LabelInReportLanguageTextBlockText
                                                        : Properties.Resources.ChangeTagPropertiesViewLabelTextBlockText;

        /// <summary>
        /// This is an exact comparison with "en", so any other language code, including a regional
        /// variant, counts as non-default.
        /// </summary>
        public bool IsNonDefaultLanguageSelected => Taxonomy.Language != "en";

        /// <summary>
        /// The Label rule is revalidated on every assignment, even when the value is unchanged,
        /// because Name takes part in the label uniqueness check.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                SetValue(ref _name, value);
                ValidateAsync(nameof(Label));
            }
        }

        /// <summary>
        /// The balance type only affects how anchoring candidates are ordered, so the selections
        /// are left alone and only the list is refreshed.
        /// </summary>
        public BalanceType? SelectedBalanceType
        {
            get { return _selectedBalanceType; }
            set
            {
                if (!SetValue(ref _selectedBalanceType, value))
                {
                    return;
                }

                OnPropertyChanged(nameof(AnchoringNodes));
                ValidateAsync(nameof(SelectedBalanceType));
            }
        }

        /// <summary>
        /// The period type filters the candidates, so all wider and narrower selections are cleared
        /// first. This keeps hidden, mismatched nodes from staying selected, and the hierarchy is
        /// then refreshed.
        /// </summary>
        public PeriodType? SelectedPeriodType
        {
            get { return _selectedPeriodType; }
            set
            {
                if (!SetValue(ref _selectedPeriodType, value))
                {
                    return;
                }

                ClearAnchoringNodesSelection();
                OnPropertyChanged(nameof(AnchoringNodes));
                UpdateAnchoringHierarchy();

                ValidateAsync(nameof(SelectedPeriodType));
            }
        }

        public string AnchoringSearchText
        {
            get { return _anchoringSearchText; }
            set
            {
                if (!SetValue(ref _anchoringSearchText, value))
                {
                    return;
                }

                OnPropertyChanged(nameof(AnchoringNodes));
            }
        }

        /// <summary>
        /// Non-abstract tags see only candidates with the same period type that match the search
        /// text. These are ordered by a balance comparator seeded with the selected balance, or the
        /// enum default when none is selected, and then by label. Abstract tags are filtered by
        /// search text only and sorted by label.
        /// </summary>
        public IEnumerable<AnchoringNodeViewModel> AnchoringNodes
        {
            get
            {
                if (!TaxonomyNode.IsAbstract)
                {
                    return NonFilteredAnchoringNodes.Where(n => n.PeriodType == SelectedPeriodType)
                                                    .Where(n => AnchoringSearchText.DoesLabelContainSearchText(n.Label))
                                                    .OrderBy(n => n.Balance,
                                                             new TagBalanceComparator(SelectedBalanceType.GetValueOrDefault()))
                                                    .ThenBy(n => n.Label);
                }

                return NonFilteredAnchoringNodes.Where(n => AnchoringSearchText.DoesLabelContainSearchText(n.Label))
                                                .OrderBy(n => n.Label);
            }
        }

        /// <summary>
        /// A new tree is built on every read. For example, with wider tag W and narrower tags A and
        /// B selected, the result is W → tag → [A, B]; with nothing wider selected, the tag node
        /// itself is the single root. Only the first node flagged as wider is used.
        /// </summary>
        public IEnumerable<AnchoringHierarchyNodeViewModel> AnchoringHierarchy
        {
            get
            {
                var hierarchy = new List<AnchoringHierarchyNodeViewModel>();

                // The tag will not be an item in the list of anchoring nodes so we need to construct
                // a node for it.
                AnchoringHierarchyNodeViewModel tagNode = new AnchoringHierarchyNodeViewModel(Label,
                                                                                              TaxonomyNode.LabelAndTechnicalName,
                                                                                              TaxonomyNode
                                                                                                  .DocumentationLabel);

                tagNode.Children.AddRange(NonFilteredAnchoringNodes.Where(n => n.IsNarrowerSelected)
                                                                   .Select(n => new AnchoringHierarchyNodeViewModel(n.Label,
                                                                                                                    n
                                                                                                                        .LabelAndTechnicalName,
                                                                                                                    n
                                                                                                                        .DocumentationLabel)));

                AnchoringNodeViewModel selectedWiderNode = NonFilteredAnchoringNodes.FirstOrDefault(n => n.IsWiderSelected);
                if (selectedWiderNode != null)
                {
                    var widerNode = new AnchoringHierarchyNodeViewModel(selectedWiderNode.Label,
                                                                        selectedWiderNode.LabelAndTechnicalName,
                                                                        selectedWiderNode.DocumentationLabel);

                    widerNode.Children.Add(tagNode);
                    hierarchy.Add(widerNode);
                }
                else
                {
                    hierarchy.Add(tagNode);
                }

                return hierarchy;
            }
        }

        /// <summary>
        /// The list always has exactly one root. When a wider node is selected, the root's child is
        /// the tag node, so this is true; otherwise it is true only if some narrower node is
        /// selected.
        /// </summary>
        public bool IsAnchoringHierarchyVisible
            => AnchoringHierarchy.First().Children.Any();

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Only raises notifications; the tree itself is rebuilt when the binding reads it again.
        /// </summary>
        public void UpdateAnchoringHierarchy()
        {
            OnPropertyChanged(nameof(AnchoringHierarchy));
            OnPropertyChanged(nameof(IsAnchoringHierarchyVisible));
        }

        /// <summary>
        /// Goes through the Label setter, so it validates and, when the English label is blank,
        /// regenerates Name.
        /// </summary>
        public void ClearLabel()
        {
            Label = string.Empty;
        }

        #endregion

        #region Methods

        protected override IValidator GetValidator()
        {
            return _changeTagPropertiesViewModelValidator;
        }

        /// <summary>
        /// Reacts only to changes of the English label. Name then follows the child's derived Name,
        /// or falls back to the name derived from the local label when the English label is
        /// cleared.
        /// </summary>
        void OnLabelInEnglishControlViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(LabelInEnglishControlViewModel.LabelInEnglish))
            {
                return;
            }

            Name = string.IsNullOrWhiteSpace(LabelInEnglishControlViewModel.LabelInEnglish)
                       ? TaxonomyElementNameHelper.CreateNameFromLabel(_label, _extensionPrefix, Taxonomy.Language)
                       : LabelInEnglishControlViewModel.Name;
        }

        /// <summary>
        /// In edit mode, the saved wider and narrower tag names are matched to candidates by Name.
        /// First throws if a saved name has no matching monetary tag.
        /// </summary>
        void InitializeAnchoringNodes()
        {
            NonFilteredAnchoringNodes = GetAnchoringNodes();

            if (DisplayMode != DisplayMode.Edit)
            {
                return;
            }

            if (TaxonomyNode.WiderAnchoringTagName.Match(out string widerAnchoringTagName))
            {
                NonFilteredAnchoringNodes.First(n => n.Name == widerAnchoringTagName).IsWiderSelected = true;
            }

            if (!TaxonomyNode.NarrowerAnchoringTagNames.Match(out var narrowerAnchoringTagNames))
            {
                return;
            }

            foreach (string name in narrowerAnchoringTagNames)
            {
                NonFilteredAnchoringNodes.First(n => n.Name == name).IsNarrowerSelected = true;
            }

            OnPropertyChanged(nameof(AnchoringNodes));
        }

        /// <summary>
        /// Resets the flags on all candidates, including those currently hidden by the filters.
        /// </summary>
        void ClearAnchoringNodesSelection()
        {
            foreach (AnchoringNodeViewModel n in NonFilteredAnchoringNodes)
            {
                n.IsWiderSelected = false;
                n.IsNarrowerSelected = false;
            }
        }

        /// <summary>
        /// Monetary tags are de-duplicated by Name, keeping the first occurrence, and materialized
        /// once. Because of this, the selection flags on these view model instances survive every
        /// re-filtering of AnchoringNodes.
        /// </summary>
        private IReadOnlyCollection<AnchoringNodeViewModel> GetAnchoringNodes()
            => Taxonomy.GetAllMonetaryTags()
                      .DistinctBy(n => n.Name)
                      .Select(tn => new AnchoringNodeViewModel(this, tn))
                      .ToReadOnly();

        #endregion

        #region Fields

        readonly string _extensionPrefix;
        private readonly ChangeTagPropertiesViewModelValidator _changeTagPropertiesViewModelValidator;

        bool _isEditingTaxonomyNodePropertiesEnabled;
        string _label;
        string _name;
        BalanceType? _selectedBalanceType;
        PeriodType? _selectedPeriodType;
        string _anchoringSearchText;

        /// <summary>
        /// Set only by InitializeAnchoringNodes during construction; the anchoring properties and
        /// ClearAnchoringNodesSelection all read this full, unfiltered set.
        /// </summary>
        public IReadOnlyCollection<AnchoringNodeViewModel> NonFilteredAnchoringNodes;

        #endregion
    }
}
