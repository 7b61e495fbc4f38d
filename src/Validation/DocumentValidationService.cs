/*
 * Runs every validation stage for a document and returns the merged results. The document is first
 * assembled for export. If assembly yields null, validation ends with no results; otherwise
 * continuous tags are combined and tag anchors are split on the assembled document. The remaining
 * work runs inside Task.Run. An optional inconsistent-duplicate-facts check can end validation
 * early once the user confirms. Otherwise authority and custom rules, formula linkbase validation,
 * numeric-anchor row checks and calculation hierarchy checks run, and their results are
 * concatenated and sorted by category.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Common.Collections;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using Prism.Logging;
using Services.Export.Contracts;
using Services.Contracts.Taxonomy;
using Services.Application.Contracts.MessageService;
using SuccincT.Options;
using Tagging.Contracts;
using Validation.Authority;
using Validation.Contracts;
using Validation.FormulaLinkbase.Contracts;
using Calculations.Contracts.Services;
using Common;
using static SuccincT.Functional.PipeExtensions;

namespace Validation
{
    /// <summary>
    /// Keeps no state besides its injected services, so separate validation runs share only those
    /// services.
    /// </summary>
    internal sealed class DocumentValidationService : IDocumentValidationService
    {
        private readonly IDocumentExportAssemblyService _documentExportAssemblyService;
        private readonly IContinuousTagResolutionService _continuousTagResolutionService;
        private readonly ITagAnchorSplittingService _tagAnchorSplittingService;
        private readonly ITaxonomyService _taxonomyService;
        private readonly IAuthorityAndCustomRulesValidationService _authorityAndCustomRulesValidationService;
        private readonly IFormulaLinkbaseValidationService _formulaLinkbaseValidationService;
        private readonly IValidationResultConverter _validationResultConverter;
        private readonly IAnchorBookmarkLocationValidationService _anchorBookmarkLocationValidationService;
        private readonly ICalculationHierarchyValidationService _calculationHierarchyValidationService;
        private readonly IAuthorityRulesValidator _authorityRulesValidator;
        private readonly IMessageService _messageService;
        private readonly ILoggerFacade _logger;

        public DocumentValidationService(
            IDocumentExportAssemblyService documentExportAssemblyService,
            IContinuousTagResolutionService continuousTagResolutionService,
            ITagAnchorSplittingService tagAnchorSplittingService,
            ITaxonomyService taxonomyService,
            IAuthorityAndCustomRulesValidationService authorityAndCustomRulesValidationService,
            IFormulaLinkbaseValidationService formulaLinkbaseValidationService,
            IValidationResultConverter validationResultConverter,
            IAnchorBookmarkLocationValidationService anchorBookmarkLocationValidationService,
            ICalculationHierarchyValidationService calculationHierarchyValidationService,
            IAuthorityRulesValidator authorityRulesValidator,
            IMessageService messageService,
            ILoggerFacade logger)
        {
            // Each dependency is checked at construction, so a missing registration fails here
            // rather than partway through a validation run.
            Ensure.That(documentExportAssemblyService, nameof(documentExportAssemblyService)).IsNotNull();
            Ensure.That(continuousTagResolutionService, nameof(continuousTagResolutionService)).IsNotNull();
            Ensure.That(tagAnchorSplittingService, nameof(tagAnchorSplittingService)).IsNotNull();
            Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();
            Ensure.That(authorityAndCustomRulesValidationService, nameof(authorityAndCustomRulesValidationService)).IsNotNull();
            Ensure.That(formulaLinkbaseValidationService, nameof(formulaLinkbaseValidationService)).IsNotNull();
            Ensure.That(validationResultConverter, nameof(validationResultConverter)).IsNotNull();
            Ensure.That(anchorBookmarkLocationValidationService, nameof(anchorBookmarkLocationValidationService)).IsNotNull();
            Ensure.That(calculationHierarchyValidationService, nameof(calculationHierarchyValidationService)).IsNotNull();
            Ensure.That(authorityRulesValidator, nameof(authorityRulesValidator)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _documentExportAssemblyService = documentExportAssemblyService;
            _continuousTagResolutionService = continuousTagResolutionService;
            _tagAnchorSplittingService = tagAnchorSplittingService;
            _taxonomyService = taxonomyService;
            _authorityAndCustomRulesValidationService = authorityAndCustomRulesValidationService;
            _formulaLinkbaseValidationService = formulaLinkbaseValidationService;
            _validationResultConverter = validationResultConverter;
            _anchorBookmarkLocationValidationService = anchorBookmarkLocationValidationService;
            _calculationHierarchyValidationService = calculationHierarchyValidationService;
            _authorityRulesValidator = authorityRulesValidator;
            _messageService = messageService;
            _logger = logger;
        }

        /// <summary>
        /// Whole-document entry point: no single table is requested and the duplicate-facts-first
        /// check is not run.
        /// </summary>
        public async Task<ValidationResultContainer> ValidateDocumentAsync(
            IRatDocument document,
            Option<ValidationConfigurationDisplayItem> authority,
            IProgress<ProgressReportData> progress,
            bool shouldShowAllValidationResults)
        {
            var validationResults = await ValidateDocumentAsync(
                document,
                authority,
                progress,
                Option<ITableReference>.None(),
                false,
                shouldShowAllValidationResults);

            // The core overload returns None when the document cannot be assembled for export.
            // That None becomes an empty container, so callers see it the same as a run with no
            // results.
            return new ValidationResultContainer(validationResults.OrValue(CollectionEx.Empty<IValidationResult>()));
        }

        /// <summary>
        /// Core overload. Returns None only when export assembly yields null. Every other path
        /// returns Some, holding either the duplicate-facts results alone or the full merged list.
        /// </summary>
        public async Task<Option<IReadOnlyCollection<IValidationResult>>> ValidateDocumentAsync(
            IRatDocument document,
            Option<ValidationConfigurationDisplayItem> authority,
            IProgress<ProgressReportData> progress,
            Option<ITableReference> singleTableToValidate,
            bool shouldValidateForInconsistentDuplicateFactsFirst,
            bool shouldShowAllValidationResults)
        {
            // Built from the original document before any async work, so an unrecognized culture
            // name throws CultureNotFoundException before assembly starts. The culture is later
            // used when converting formula linkbase results for display.
            var cultureInfo = new CultureInfo(document.FormatCulture);
            // Evaluated against the passed-in document's taxonomies, not the assembled one.
            var isFreeFormatWithFormulaLinkbaseValidation = IsFreeFormatWithFormulaLinkbaseValidation(document);

            var documentForValidation = await TryGetDocumentForValidation(document);

            if (documentForValidation == null)
            {
                return Option<IReadOnlyCollection<IValidationResult>>.None();
            }

            // The validators below are synchronous; running them on a thread-pool thread keeps the
            // awaiting caller free while they work.
            return await Task.Run(() =>
            {
                // When this returns true, only the duplicate-facts results come back and none of
                // the later stages run.
                if (ShouldStopValidationAfterInconsistentDuplicateFactsCheck(document, shouldValidateForInconsistentDuplicateFactsFirst, out var inconsistentDuplicateFactsValidationResults))
                {
                    return inconsistentDuplicateFactsValidationResults.Some();
                }

                // A None table reference becomes null here and is passed on unchanged.
                var authorityValidationResults =
                    _authorityAndCustomRulesValidationService.ValidateDocument(
                        documentForValidation,
                        authority,
                        progress,
                        singleTableToValidate.OrValue(default(ITableReference)));

                // The flag is inverted once and used twice: it is passed into formula linkbase
                // validation and it filters the authority results. The row-location and
                // calculation results are never filtered.
                var shouldIgnoreSuccessfulResults = !shouldShowAllValidationResults;

                var formulaLinkbaseResults =
                    RunFormulaLinkbaseValidation(
                        singleTableToValidate,
                        documentForValidation,
                        shouldIgnoreSuccessfulResults,
                        progress);

                // Logging happens before the results are merged, so it covers only formula
                // linkbase results.
                LogFormulaLinkbaseValidationErrors(formulaLinkbaseResults);

                // Authority results are filtered first, then formula linkbase results are
                // converted for display, then the row-location and calculation checks follow;
                // those two read the original document rather than the assembled one.
                // OrderByDescending is a stable sort, so results with equal categories keep this
                // concatenation order.
                var validationResults = authorityValidationResults
                    .Into(vrs => FilterValidationResultsIfNeeded(vrs, shouldIgnoreSuccessfulResults))
                    .Concat(_validationResultConverter.GetFormulaLinkbaseResultsInDisplayFormat(formulaLinkbaseResults, isFreeFormatWithFormulaLinkbaseValidation, documentForValidation, cultureInfo))
                    .Concat(_anchorBookmarkLocationValidationService.ValidateThatNumericAnchorsContentsLocatedInSameRow(document))
                    .Concat(_calculationHierarchyValidationService.GetCalculationErrors(document))
                    .OrderByDescending(x => x.Category)
                    .ToReadOnly();

                return validationResults.Some();
            });
        }

        /// <summary>
        /// Looks only at the first taxonomy reference; a document with none gives false without
        /// querying the taxonomy service.
        /// </summary>
        private bool IsFreeFormatWithFormulaLinkbaseValidation(IRatDocument document)
        {
            var taxonomyIdentifier = document.TaxonomyReferences.GetAllTaxonomies().FirstOrDefault();

            return taxonomyIdentifier != null &&
                   _taxonomyService.GetTaxonomy(taxonomyIdentifier.UniqueId).HasFormulaLinkbaseValidation;
        }

        /// <summary>
        /// Returns null when assembly fails. Otherwise continuous tags are combined before anchors
        /// are split, and both changes are applied to the returned document before any validator
        /// sees it.
        /// </summary>
        private async Task<IRatDocument> TryGetDocumentForValidation(IRatDocument document)
        {
            var documentForValidation = await _documentExportAssemblyService.TryAssembleDocumentToExportAsync(document);

            if (documentForValidation != null)
            {
                _continuousTagResolutionService.CombineContinuousTags(documentForValidation);
                _tagAnchorSplittingService.SplitTagAnchorsAssociatedWithTagsHavingDifferentTypes(documentForValidation);
            }

            return documentForValidation;
        }

        /// <summary>
        /// Returns true only when three things hold: the check was requested, at least one result
        /// is not Pass, and the user answers Yes to the warning. In that case an information
        /// message is shown and the results are handed back through the out parameter.
        /// </summary>
        private bool ShouldStopValidationAfterInconsistentDuplicateFactsCheck(
            IRatDocument document,
            bool shouldValidateForInconsistentDuplicateFactsFirst,
            out IReadOnlyCollection<IValidationResult> inconsistentDuplicateFactsValidationResults)
        {
            // Assigned up front because an out parameter must be set on every path; callers get an
            // empty collection whenever this returns false.
            inconsistentDuplicateFactsValidationResults = CollectionEx.Empty<IValidationResult>();

            if (!shouldValidateForInconsistentDuplicateFactsFirst)
            {
                return false;
            }

            var inconsistentDuplicateFactsValidationResult = _authorityRulesValidator
                .ValidateForInconsistentDuplicateFacts(document)
                .ToReadOnly();

            // The && short-circuits, so the question is shown only when some result is not Pass.
            // For example, three Pass results give false with no dialog; one non-Pass result and a
            // No answer also give false, and validation continues normally.
            if (!inconsistentDuplicateFactsValidationResult.All(r => r.Result == ValidationResultType.Pass) &&
                ShowInconsistentDuplicateFactsDetectedWarningQuestionMessage() == MessageBoxResult.Yes)
            {
                _messageService.ShowInformation(Properties.Resources.InconsistentDuplicateFactsDetectedInformationMessage);
                inconsistentDuplicateFactsValidationResults = inconsistentDuplicateFactsValidationResult;

                return true;
            }

            return false;

            MessageBoxResult ShowInconsistentDuplicateFactsDetectedWarningQuestionMessage() =>
                _messageService.ShowYesNoWarningQuestion(Properties.Resources.InconsistentDuplicateFactsDetectedWarningQuestionMessage, true);
        }

        /// <summary>
        /// A requested table is reduced to its table code; None stays None.
        /// </summary>
        private IReadOnlyCollection<Validation.FormulaLinkbase.Contracts.ValidationResult> RunFormulaLinkbaseValidation(
            Option<ITableReference> singleTableToValidate, 
            IRatDocument documentForValidation, 
            bool shouldIgnoreSuccessfulResults, 
            IProgress<ProgressReportData> progress)
        {
            return _formulaLinkbaseValidationService.ValidateDocument(
                documentForValidation,
                shouldIgnoreSuccessfulResults,
                singleTableToValidate.FastMap(tr => tr.TableCode),
                progress);
        }

        /// <summary>
        /// Writes one info entry listing the rule id of each result with at least one Error
        /// assertion, one per line. A result with several errors appears once, and with no errors
        /// the entry holds only the header and a newline.
        /// </summary>
        private void LogFormulaLinkbaseValidationErrors(IEnumerable<Validation.FormulaLinkbase.Contracts.ValidationResult> formulaLinkbaseResults)
        {
            _logger.Info($"Validation errors: {Environment.NewLine}{string.Join(Environment.NewLine, GetFormulaLinkbaseValidationErrors(formulaLinkbaseResults).Select(x => x.ValidationRuleId))}");
        }

        private static IEnumerable<Validation.FormulaLinkbase.Contracts.ValidationResult> GetFormulaLinkbaseValidationErrors(
            IEnumerable<Validation.FormulaLinkbase.Contracts.ValidationResult> formulaLinkbaseResults)
        {
            return formulaLinkbaseResults.Where(r =>
                r.Assertions.Any(x => x.Result == AssertionResultType.Error));
        }

        /// <summary>
        /// Keeps everything when successful results are wanted. Otherwise it drops only Pass
        /// results, so every other result type survives.
        /// </summary>
        private static IEnumerable<IValidationResult> FilterValidationResultsIfNeeded(
            IEnumerable<IValidationResult> validationResults,
            bool shouldIgnoreSuccessfulResults)
        {
            return !shouldIgnoreSuccessfulResults
                ? validationResults
                : validationResults.Where(vr => vr.Result != ValidationResultType.Pass);
        }
    }
}
