/*
 * Finds the default entity and the period to use for a document's filing indicators. Execute loads
 * the document by id and picks the entity flagged as default. It resolves the period through the
 * first referenced taxonomy: it locates the filing-indicator node in that taxonomy's presentation
 * tree and matches its period and label types against the document's periods. A missing taxonomy
 * reference raises InvalidOperationException.
 */
using System;
using System.Linq;
using Common;
using Common.Extensions;
using Common.ServiceInfrastructure;
using Data;
using Data.Helpers;
using Data.Interfaces;
using EnsureThat;
using FixedFormatTables.Contracts.CommandsAndQueries;
using Services.Contracts.Taxonomy;
using TaxonomyData;

namespace FixedFormatTables.Services.Handlers
{
    internal sealed class GetFilingIndicatorsEntityAndPeriodQueryHandler : IGetFilingIndicatorsEntityAndPeriodQueryHandler
    {
        private readonly IRatDocumentsRepository _documentsRepository;
        private readonly ITaxonomyService _taxonomyService;

        public GetFilingIndicatorsEntityAndPeriodQueryHandler(IRatDocumentsRepository documentsRepository, ITaxonomyService taxonomyService)
        {
            Ensure.That(documentsRepository, nameof(documentsRepository)).IsNotNull();
            Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();

            _documentsRepository = documentsRepository;
            _taxonomyService = taxonomyService;
        }

        public (XbrlEntity entity, XbrlPeriod period) Execute(GetFilingIndicatorsEntityAndPeriodQuery query)
        {
            Ensure.That(query, nameof(query)).IsNotNull();

            var document = FindDocument(query);
            // Tuple elements are evaluated left to right, so a document without a default entity
            // fails before any taxonomy is loaded.
            return (GetDefaultEntity(document), GetPeriodForFilingIndicator(document));
        }

        private XbrlPeriod GetPeriodForFilingIndicator(IRatDocument document)
        {
            // Only the first referenced taxonomy is consulted; with no references the identifier
            // is null and the next call throws.
            var identifier = GetFirstReferencedTaxonomyIdentifier(document);
            var taxonomy = GetTaxonomyByTaxonomyIdentifier(identifier);
            // The period and label types come from the presentation node searched as
            // "find:filingIndicator". The period is looked up in the document's current period
            // category.
            var presentationNode = TaxonomyNode.SearchTaxonomyNodeTree(taxonomy.Presentation, "find:filingIndicator");

            return TaggingHelper.GetPeriodReference(
                document.Periods, presentationNode.PeriodType, presentationNode.LabelType, XbrlPeriod.CurrentPeriodCategoryId);
        }

        private static XbrlEntity GetDefaultEntity(IRatDocument document)
        {
            // First throws InvalidOperationException when no entity is marked default; with
            // several, the first in list order is used.
            return document.Entities.First(e => e.IsDefault);
        }

        private IRatDocument FindDocument(DocumentQueryBase query)
        {
            return _documentsRepository.Find(query.DocumentId);
        }

        private static ITaxonomyIdentifier GetFirstReferencedTaxonomyIdentifier(IRatDocument document)
        {
            return document.TaxonomyReferences.GetAllTaxonomies().FirstOrDefault();
        }

        private ApplicationTaxonomy GetTaxonomyByTaxonomyIdentifier(ITaxonomyIdentifier taxonomyIdentifier)
        {
            Ensure.That(taxonomyIdentifier, string.Empty).IsNotNull(t => t
                .Custom(p => new InvalidOperationException("TaxonomyReferencesRepository is empty.")));

            // The second argument is always false here, so every lookup in this handler makes the
            // same choice for that option.
            return _taxonomyService.GetTaxonomy(taxonomyIdentifier, false);
        }
    }
}
