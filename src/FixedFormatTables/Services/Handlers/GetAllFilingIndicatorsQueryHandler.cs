/*
 * Lists each automatic-inclusion filing indicator of a document's first referenced taxonomy, with
 * a reported flag and a filing state for each. Execute first loads the document by id, then
 * resolves the taxonomy identifier and fetches the taxonomy. Next it filters the taxonomy's
 * automatic includes and maps every non-empty table code of the document to its best-matching
 * indicator, which gives the set of reported indicators. Each indicator's state combines that flag
 * with the document's positive and negative indicator marks. A document with no taxonomy
 * reference, or a taxonomy that cannot be resolved, makes the query throw
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using Common.ServiceInfrastructure;
using Data;
using Data.Interfaces;
using EnsureThat;
using FixedFormatTables.Contracts;
using FixedFormatTables.Contracts.CommandsAndQueries;
using FixedFormatTables.Models;
using Services.Contracts.Taxonomy;
using TaxonomyData;

namespace FixedFormatTables.Services.Handlers
{
    internal sealed class GetAllFilingIndicatorsQueryHandler : IGetAllFilingIndicatorsQueryHandler
    {
        private readonly IRatDocumentsRepository _documentsRepository;
        private readonly ITaxonomyService _taxonomyService;
        private readonly ITableRetrieverService _tableRetrieverService;

        public GetAllFilingIndicatorsQueryHandler(IRatDocumentsRepository documentsRepository,
            ITaxonomyService taxonomyService, ITableRetrieverService tableRetrieverService)
        {
            Ensure.That(documentsRepository, nameof(documentsRepository)).IsNotNull();
            Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();
            Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();

            _documentsRepository = documentsRepository;
            _taxonomyService = taxonomyService;
            _tableRetrieverService = tableRetrieverService;
        }

        public IReadOnlyCollection<IFilingIndicator> Execute(GetAllFilingIndicatorsQuery query)
        {
            Ensure.That(query, nameof(query)).IsNotNull();

            var document = FindDocument(query);
            var identifier = GetFirstReferencedTaxonomyIdentifier(document);
            var taxonomy = GetTaxonomyByTaxonomyIdentifier(identifier);
            // Materialised once because the list is scanned again for every non-empty table code
            // and then mapped into the result.
            var filingIndicators = GetAllAvailableFilingIndicators(taxonomy).ToReadOnly();
            var reportedIndicators = GetReportedFilingIndicators(_tableRetrieverService.GetNonEmptyTableCodes(document), filingIndicators);
            return filingIndicators
                .Select(x =>
                {
                    // reportedIndicators is a HashSet, so Contains is a hash lookup on the
                    // UniqueID string.
                    var isReported = reportedIndicators.Contains(x.UniqueID);
                    return new FilingIndicator(
                        new Guid(x.UniqueID), 
                        x.Value,
                        x.ConditionValue,
                        x.TableCodes,
                        GetFilingState(x, isReported, document),
                        isReported);
                })
                .ToReadOnly();
        }

        private IRatDocument FindDocument(DocumentQueryBase query)
        {
            return _documentsRepository.Find(query.DocumentId);
        }

        private static ITaxonomyIdentifier GetFirstReferencedTaxonomyIdentifier(IRatDocument document)
        {
            // Only the first referenced taxonomy is used; with no references this yields null,
            // which the next step turns into an exception.
            return document.TaxonomyReferences.GetAllTaxonomies().FirstOrDefault();
        }

        private ApplicationTaxonomy GetTaxonomyByTaxonomyIdentifier(ITaxonomyIdentifier taxonomyIdentifier)
        {
            Ensure.That(taxonomyIdentifier, string.Empty).IsNotNull(t => t
                .Custom(p => new InvalidOperationException("TaxonomyReferencesRepository is empty.")));

            return _taxonomyService.GetTaxonomy(taxonomyIdentifier, false);
        }

        private static IEnumerable<AutomaticInclude> GetAllAvailableFilingIndicators(ApplicationTaxonomy taxonomy)
        {
            Ensure.That(taxonomy, string.Empty).IsNotNull(t => t
                .Custom(p => new InvalidOperationException("ApplicationTaxonomy is null.")));

            // Only entries with the automatic-inclusion condition type count as filing indicators;
            // all other condition types are dropped.
            return taxonomy.AutomaticIncludes.Where(ai => ai.ConditionType == AutomaticIncludeConditionType.AutomaticInclusion);
        }

        private static IReadOnlyCollection<string> GetReportedFilingIndicators(
            IEnumerable<string> nonEmptyTableCodes, IReadOnlyCollection<AutomaticInclude> filingIndicators)
        {
            // The set collapses duplicates: several table codes resolving to the same indicator
            // mark it reported just once.
            return new HashSet<string>(nonEmptyTableCodes.Select(tableCode => FindBestIndicatorMatchByName(tableCode, filingIndicators).UniqueID));
        }

        /// <summary>
        /// An indicator with table codes matches only when its list holds the code; one without
        /// them matches when the code starts with its ConditionValue. The longest ConditionValue
        /// wins, ties keep taxonomy order, and First throws InvalidOperationException when nothing
        /// matches, failing the whole query. Example: code "C 01.00" against prefix-only indicators
        /// "C" and "C 01" picks "C 01" (length 4 over 1).
        /// </summary>
        private static AutomaticInclude FindBestIndicatorMatchByName(string tableCode, IEnumerable<AutomaticInclude> filingIndicators)
        {
            return filingIndicators
                .Where(i => i.TableCodes.HasValue 
                    ? i.TableCodes.Value.Contains(tableCode) 
                    : tableCode.StartsWith(i.ConditionValue))
                .OrderByDescending(i => i.ConditionValue.Length)
                .First();
        }

        /// <summary>
        /// Tables with data, or an explicit positive mark, make the indicator filed. Only otherwise
        /// does a negative mark give FiledNegatively; with neither mark it is NonFiled.
        /// </summary>
        private static FilingState GetFilingState(AutomaticInclude filingIndicator, bool isReported, IRatDocument document)
        {
            if (!isReported && !document.PositiveFilingIndicators.Contains(new Guid(filingIndicator.UniqueID)))
            {
                return document.NegativeFilingIndicators.Contains(new Guid(filingIndicator.UniqueID))
                    ? FilingState.FiledNegatively
                    : FilingState.NonFiled;
            }

            return FilingState.Filed;
        }
    }
}
