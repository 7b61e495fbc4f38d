/*
 * Prepares a freshly opened document's taxonomies. If the document references any, the default
 * jurisdiction and authority are first aligned with the licensed taxonomy tree, the taxonomies are
 * loaded (replacing the ones already loaded), and the tables' calculations are processed. The
 * first referenced taxonomy then gets its extension initialised if needed, and an
 * ActiveTaxonomyChangedEvent is raised with it. When nothing is referenced, that event is still
 * raised, with a null taxonomy. The whole load is timed with PerformanceHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Common.Helpers;
using Prism.Logging;
using Data;
using Data.Interfaces;
using EnsureThat;
using Services.Contracts;
using Services.Contracts.Events;
using Services.Contracts.Taxonomy;
using Services.Contracts.TaxonomyLicensing;
using Services.Interfaces;
using Calculations.Contracts;
using Common.Events;
using SuccincT.Options;

namespace Services.DocumentInitialization
{
    internal sealed class DocumentInitializationService : IDocumentInitializationService
    {
        private readonly ITaxonomyService _taxonomyService;
        private readonly ITaxonomyLicensingService _taxonomyLicensingService;
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        /// <summary>
        /// This is a factory rather than a service instance. It is invoked once for each load that
        /// finds referenced taxonomies.
        /// </summary>
        private readonly Func<IDocumentTablesCalculationUpdateService> _documentTablesCalculationUpdateServiceFactory;
        private readonly ILoggerFacade _logger;

        public DocumentInitializationService(ITaxonomyService taxonomyService,
            ITaxonomyLicensingService taxonomyLicensingService,
            IDocumentTaxonomyFinder documentTaxonomyFinder,
            Func<IDocumentTablesCalculationUpdateService> documentTablesCalculationUpdateServiceFactory,
            ILoggerFacade logger)
        {
            Ensure.That(taxonomyService).IsNotNull();
            Ensure.That(taxonomyLicensingService).IsNotNull();
            Ensure.That(documentTaxonomyFinder).IsNotNull();
            Ensure.That(documentTablesCalculationUpdateServiceFactory).IsNotNull();
            Ensure.That(logger).IsNotNull();

            _taxonomyService = taxonomyService;
            _taxonomyLicensingService = taxonomyLicensingService;
            _documentTaxonomyFinder = documentTaxonomyFinder;
            _documentTablesCalculationUpdateServiceFactory = documentTablesCalculationUpdateServiceFactory;
            _logger = logger;
        }

        public void LoadReferencedTaxonomies(IRatDocument currentDocument)
        {
            const string functionName = nameof(DocumentInitializationService) + "." + nameof(LoadReferencedTaxonomies) + "()";
            var performanceToken = PerformanceHelper.Start(functionName);

            // The identifiers are materialised into a list because they are used twice: once for
            // loading and once to pick the first taxonomy.
            var allReferencedTaxonomies = _documentTaxonomyFinder.GetAllReferencedTaxonomyIdentifiers(currentDocument).ToList();
            if (allReferencedTaxonomies.IsNotEmpty())
            {
                // This runs before loading because LoadTaxonomies reads the DefaultAuthority that
                // this step may rewrite.
                SetDefaultJurisdictionAndAuthority(currentDocument);
                LoadReferencedTaxonomies(currentDocument, allReferencedTaxonomies);

                // With the taxonomies' calculations loaded, the tables' calculations follow the
                // document's setting (a DPM document only).
                _documentTablesCalculationUpdateServiceFactory().ProcessTables(currentDocument);
            }

            // The result is null when nothing is referenced. That null flows into the
            // null-conditional call and into the event below.
            var documentApplicationTaxonomy = TryGetFirstTaxonomy(allReferencedTaxonomies);
            documentApplicationTaxonomy?.InitializeExtensionTaxonomyIfNeeded(currentDocument.AuthorSettings, currentDocument.HasLegacyExtensionNamespaceIssue());

            DomainEvents.Raise(new ActiveTaxonomyChangedEvent(documentApplicationTaxonomy, isNewTaxonomyForDocument: true));

            PerformanceHelper.Stop(performanceToken);
        }

        private void SetDefaultJurisdictionAndAuthority(IRatDocument document)
        {
            // Normalisation is skipped only when both defaults are absent. If just one is set,
            // both steps still run.
            if (!document.AuthorSettings.DefaultJurisdiction.HasValue && !document.AuthorSettings.DefaultAuthority.HasValue)
            {
                return;
            }
            var taxonomyRoot = GetLicensedTaxonomyConfigRoot(document);
            // Both updates always run, so the authority is checked under the jurisdiction that
            // is stored after the jurisdiction step.
            if (!TryUpdateDefaultJurisdiction(document, taxonomyRoot) & !TryUpdateDefaultAuthority(document, taxonomyRoot))
            {
                return;
            }
            // The document is marked dirty when either the jurisdiction or the authority was
            // rewritten.
            document.IsDirty = true;
        }

        private TaxonomySelectorItem GetLicensedTaxonomyConfigRoot(IRatDocument document)
        {
            return _taxonomyLicensingService.InitializeLicensedTaxonomies(document.IsDPMDocument);
        }

        /// <summary>
        /// The stored value may match a child by Label or by UniqueId, but the UniqueId is what
        /// gets stored. For example, a stored label "L1" whose child has UniqueId "J1" is replaced
        /// with "J1" and the method returns true. An absent value is set to the first child's id.
        /// </summary>
        private static bool TryUpdateDefaultJurisdiction(IRatDocument document, TaxonomySelectorItem taxonomyRoot)
        {
            var jurisdiction = GetFirstChildrenWithSpecifiedIdOrLabel(
                document.AuthorSettings.DefaultJurisdiction, taxonomyRoot);
            if (document.AuthorSettings.DefaultJurisdiction
                .MatchResult(j => j == jurisdiction.UniqueId, false))
            {
                // We already have the correct jurisdiction
                return false;
            }
            document.AuthorSettings.DefaultJurisdiction = jurisdiction.UniqueId;
            return true;
        }

        /// <summary>
        /// The jurisdiction is resolved again from the value the previous step stored, and the
        /// authority is then looked up among that jurisdiction's children using the same
        /// id-or-label rule.
        /// </summary>
        private static bool TryUpdateDefaultAuthority(IRatDocument document, TaxonomySelectorItem taxonomyRoot)
        {
            var jurisdiction = GetFirstChildrenWithSpecifiedIdOrLabel(
                document.AuthorSettings.DefaultJurisdiction, taxonomyRoot);
            var authority = GetFirstChildrenWithSpecifiedIdOrLabel(
                document.AuthorSettings.DefaultAuthority, jurisdiction);
            if (document.AuthorSettings.DefaultAuthority
                .MatchResult(j => j == authority.UniqueId, false))
            {
                // We already have the correct authority
                return false;
            }
            document.AuthorSettings.DefaultAuthority = authority.UniqueId;
            return true;
        }

        /// <summary>
        /// With an identifier present, the children are searched for a single item whose Label or
        /// UniqueId equals it. When the identifier is absent, or that search yields nothing, the
        /// first child is used, and First throws if there are no children.
        /// </summary>
        private static TaxonomySelectorItem GetFirstChildrenWithSpecifiedIdOrLabel(Option<string> identifier, TaxonomySelectorItem root)
        {
            return identifier
                .FastMap(id => root.Children.TrySingle(item => item.Label == id || item.UniqueId == id))
                .OrValue(() => root.Children.First());
        }

        private void LoadReferencedTaxonomies(IRatDocument document, List<ITaxonomyIdentifier> allReferencedTaxonomies)
        {
            // Existing taxonomies are cleared first. An empty string is passed as the authority
            // when the document has no default authority.
            var taxonomies = _taxonomyService.LoadTaxonomies(
                allReferencedTaxonomies, 
                clearExistingTaxonomies: true, 
                authorityId: document.AuthorSettings.DefaultAuthority.OrValue(string.Empty));

            LogDocumentTaxonomies(taxonomies);
        }

        private void LogDocumentTaxonomies(IReadOnlyCollection<ApplicationTaxonomy> taxonomies)
        {
            string leadText = taxonomies.Any() ? "The following taxonomy was loaded:" : "The following taxonomies of the legacy document were loaded:";
            // Each loaded taxonomy is written on its own line using ToLoggingString.
            _logger.Info(leadText + Environment.NewLine + string.Join(Environment.NewLine, taxonomies.Select(t => t.ToLoggingString())));
        }

        private ApplicationTaxonomy TryGetFirstTaxonomy(IEnumerable<ITaxonomyIdentifier> allReferencedTaxonomyIdentifiers)
        {
            var firstTaxonomyIdentifier = allReferencedTaxonomyIdentifiers.FirstOrDefault();
            return firstTaxonomyIdentifier != null ? _taxonomyService.GetTaxonomy(firstTaxonomyIdentifier, true) : null;
        }
    }
}
