/*
 * Turns an IRatDocument into the validation Document model by gathering its exportable facts, a
 * mapper from duplicate facts to their representative, the reported filing indicators and the
 * taxonomy. Adapt is the single entry point; the private helpers each pull one piece through the
 * injected services, and the fact values service is handed on to the new Document. Filing
 * indicators are only gathered for DPM documents.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using FixedFormatTables.Contracts;
using FixedFormatTables.Contracts.CommandsAndQueries;
using Services.Contracts.Taxonomy;
using Tagging.Contracts;
using Validation.FormulaLinkbase.Models;
using ItemTaxonomy = Data.ApplicationTaxonomy;

namespace Validation.FormulaLinkbase.Services
{
    internal sealed class DocumentAdapter : IDocumentAdapter
    {
        private readonly IFactValuesService _factValuesService;
        private readonly IFilingIndicatorsService _filingIndicatorsService;
        private readonly IDuplicateFactsService _duplicateFactsService;
        private readonly ITaxonomyService _taxonomyService;

        public DocumentAdapter(
            IFactValuesService factValuesService,
            IFilingIndicatorsService filingIndicatorsService,
            IDuplicateFactsService duplicateFactsService,
            ITaxonomyService taxonomyService)
        {
            _factValuesService = factValuesService;
            _filingIndicatorsService = filingIndicatorsService;
            _duplicateFactsService = duplicateFactsService;
            _taxonomyService = taxonomyService;
        }

        /// <summary>
        /// Exportable facts are computed once, and the duplicate mapper is built from all facts
        /// of the document.
        /// </summary>
        public Document Adapt(IRatDocument document)
        {
            // Exportable facts have duplicates filtered out, while the mapper below is fed the
            // unfiltered fact list so it sees every fact, including those the filter drops.
            var facts = GetExportableFacts(document);
            var mapper = CreateDuplicateFactsMapper(document.XbrlTags.GetAllFacts(), document);
            var reportedFilingIndicators = GetReportedFilingIndicators(document);
            var taxonomy = GetTaxonomy(document);
            return new Document(facts, mapper, reportedFilingIndicators, taxonomy, document, _factValuesService);
        }

        private IReadOnlyCollection<IXbrlFact> GetExportableFacts(IRatDocument document)
        {
            // Duplicate filtering runs separately per AnchorId group, so only facts sharing an
            // anchor are compared with each other here.
            return document.XbrlTags.GetAllFacts()
                .GroupBy(f => f.AnchorId)
                .SelectMany(g => _duplicateFactsService.FilterOutDuplicatedFacts(g, document))
                .ToReadOnly();
        }

        private DuplicateFactsMapper CreateDuplicateFactsMapper(IEnumerable<IXbrlFact> facts, IRatDocument document)
        {
            return new DuplicateFactsMapper(
                _duplicateFactsService.GetDuplicatedFactGroups(facts),
                fg => _duplicateFactsService.GetSingleFact(fg, document));
        }

        private ItemTaxonomy GetTaxonomy(IRatDocument document)
        {
            return _taxonomyService.GetTaxonomy(GetTaxonomyId(document));
        }

        private static string GetTaxonomyId(IRatDocument document)
        {
            // Only the first taxonomy reference is used; First throws InvalidOperationException
            // when the document has none.
            return document.TaxonomyReferences.GetAllTaxonomies().First().UniqueId;
        }

        private IEnumerable<FilingIndicatorFact> GetReportedFilingIndicators(IRatDocument document)
        {
            // Non-DPM documents get an empty sequence, so no filing indicator query is issued for
            // them.
            if (!document.IsDPMDocument)
            {
                return Enumerable.Empty<FilingIndicatorFact>();
            }

            // Entity and period are fetched once and shared by every indicator fact built below.
            var (entity, period) = _filingIndicatorsService.Execute(new GetFilingIndicatorsEntityAndPeriodQuery(document.Id));
            // Indicators in the NonFiled state are excluded, and only Filed counts as
            // filed. The query runs lazily when the sequence is enumerated.
            return _filingIndicatorsService.Execute(new GetAllFilingIndicatorsQuery(document.Id))
                .Where(x => x.FilingState != FilingState.NonFiled)
                .Select(x => CreateFilingIndicatorFact(x, entity, period));
        }

        private static FilingIndicatorFact CreateFilingIndicatorFact(
            IFilingIndicator f,
            XbrlEntity entity,
            XbrlPeriod period)
        {
            // The filed flag is true only for the Filed state; any other state that passed the
            // NonFiled filter is kept but marked not filed.
            return new FilingIndicatorFact(
                f.XbrlValue,
                f.FilingState == FilingState.Filed,
                entity.Id,
                period,
                f.ConditionValue,
                f.TableCodes);
        }
    }
}
