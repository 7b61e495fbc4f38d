/*
 * Backs one editable row in automatic table tagging, holding a report label, a taxonomy node name,
 * a derived standard label and a sign-reversal flag. Setting the node name resolves a node in the
 * taxonomy of the current document. The lookup first asks the automatic table tagging helper for a
 * node with that name. If that finds nothing, it falls back to the first node with that element
 * name. The resolved node's label then fills StandardLabel, so the displayed label follows every
 * name change. Label edits are logged before the new value is stored.
 */
using Common.ViewModelInfrastructure;
using Data;
using Prism.Logging;
using Services.Contracts.CurrentDocument;
using Services.Contracts;
using SuccincT.Options;
using TaxonomyData;
using Common.Extensions;

namespace Tagging.Contracts
{
    public sealed class AutoTagRowViewModel : ViewModel
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        private readonly IAutomaticTableTaggingHelper _automaticTableTaggingHelper;
        private readonly ILoggerFacade _logger;
        private string _reportLabel = string.Empty;
        private string _taxonomyNodeName = string.Empty;
        private string _standardLabel;
        private bool _shouldReverseSign;

        public AutoTagRowViewModel(
            ICurrentDocumentService currentDocumentService,
            IDocumentTaxonomyFinder documentTaxonomyFinder,
            IAutomaticTableTaggingHelper automaticTableTaggingHelper,
            ILoggerFacade logger)
        {
            _currentDocumentService = currentDocumentService;
            _documentTaxonomyFinder = documentTaxonomyFinder;
            _automaticTableTaggingHelper = automaticTableTaggingHelper;
            _logger = logger;
        }

        public string ReportLabel
        {
            get => _reportLabel;
            set
            {
                // Logging runs only when the value actually changes. It checks the old value: an
                // empty old label is logged as "added", and any other old label is logged as
                // "edited" with both values.
                if (_reportLabel != value)
                {
                    _logger.Info(_reportLabel != string.Empty
                        ? $"Report label '{_reportLabel}' edited, new report label: '{value}'"
                        : $"Report label '{value}' added.");
                }

                SetValue(ref _reportLabel, value);
            }
        }

        public string TaxonomyNodeName
        {
            get => _taxonomyNodeName;
            // There is no equality check here, so each assignment raises the change notification
            // and resolves the taxonomy again. It reads the taxonomy of the document that is
            // current at the moment of the call.
            set
            {
                _taxonomyNodeName = value;
                OnPropertyChanged(nameof(TaxonomyNodeName));

                var taxonomy = _documentTaxonomyFinder.GetTaxonomy(_currentDocumentService.CurrentDocument);
                UpdateStandardLabel(taxonomy);
            }
        }

        public string StandardLabel
        {
            get => _standardLabel;
            set => SetValue(ref _standardLabel, value);
        }

        public bool ShouldReverseSign
        {
            get => _shouldReverseSign;
            set => SetValue(ref _shouldReverseSign, value);
        }

        public void UpdateStandardLabel(ApplicationTaxonomy taxonomy)
        {
            // The name must not be blank and a node must be found, otherwise the label is empty.
            // The node's StandardLabel is preferred and DisplayLabel is used when it is blank. For
            // example, a node with StandardLabel "" and DisplayLabel "Cash" yields "Cash".
            StandardLabel = !string.IsNullOrWhiteSpace(TaxonomyNodeName) &&
                            TryFindSingleTaxonomyNodeById(taxonomy).Match(out var t)
                ? string.IsNullOrWhiteSpace(t.StandardLabel) ? t.DisplayLabel : t.StandardLabel
                : string.Empty;
        }

        private Option<TaxonomyNode> TryFindSingleTaxonomyNodeById(ApplicationTaxonomy taxonomy)
        {
            // The lookup is by name despite the method's name. A match from the helper wins;
            // otherwise the first node whose element name equals TaxonomyNodeName is wrapped as an
            // option.
            return _automaticTableTaggingHelper.TryFindTaxonomyNodeByName(taxonomy, TaxonomyNodeName).Match(out var t)
                ? t
                : taxonomy.TryGetFirstTaxonomyNodeByElementName(TaxonomyNodeName).ToOption();
        }
    }
}
