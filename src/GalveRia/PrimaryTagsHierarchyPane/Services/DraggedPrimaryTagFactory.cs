/*
 * Builds the TaxonomyViewDragItem that describes a primary tag dragged from the Primary Tags
 * panel. The item holds the node itself and the display labels of the currently selected dimension
 * members joined into one string. It also holds the period reference that the reporting settings
 * give for the node's period and label types. The current document and taxonomy are read on each
 * call, null is returned when there is no node or no open document, and each created drag is
 * logged.
 */
using System;
using System.Linq;
using Prism.Logging;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using TaxonomyData;
using Data;
using EnsureThat;
using GalveRia.Properties;
using SuccincT.Functional;
using SuccincT.Options;
using static Common.Extensions.LoggerFacadeExtensions;
using static Common.Extensions.OptionExtensions;
using static EnsureThat.Ensure;

namespace GalveRia.PrimaryTagsHierarchyPane.Services
{
    internal sealed class DraggedPrimaryTagFactory : IDraggedPrimaryTagFactory
    {
        private readonly TaxonomyViewModel _taxonomyViewModel;
        private readonly IReportingSettingsService _reportingSettingsService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ILoggerFacade _logger;

        public DraggedPrimaryTagFactory(TaxonomyViewModel taxonomyViewModel,
                                        IReportingSettingsService reportingSettingsService,
                                        ICurrentDocumentService currentDocumentService,
                                        ILoggerFacade logger)
        {
            // Each dependency is checked for null up front, so a missing registration fails at
            // construction rather than on the first drag.
            That(taxonomyViewModel, nameof(taxonomyViewModel)).IsNotNull();
            That(reportingSettingsService, nameof(reportingSettingsService)).IsNotNull();
            That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            That(logger, nameof(logger)).IsNotNull();

            _taxonomyViewModel = taxonomyViewModel;
            _reportingSettingsService = reportingSettingsService;
            _currentDocumentService = currentDocumentService;
            _logger = logger;
        }

        public TaxonomyViewDragItem TryCreate(TaxonomyNode taxonomyNode)
        {
            if ((taxonomyNode is null) || _currentDocumentService.CurrentDocument is null)
            {
                return null;
            }

            // Two selected references labelled "A" and "B" give "A, B"; each label comes from
            // GetDisplayLabel, which throws for unsupported reference kinds.
            var secondaryTags =
                _taxonomyViewModel
                    .SelectedDimensionReferences
                    .Select(r => GetDisplayLabel(r, _currentDocumentService.CurrentDocument, _taxonomyViewModel.CurrentTaxonomy))
                    .Into(labels => string.Join(", ", labels));

            _logger.Info(
                $"Drag started with tag of type '{taxonomyNode.Type}' from Primary Tags panel");

            // SecondaryTags falls back to the default resource text when AsStringOption yields no
            // value for the joined labels.
            return new TaxonomyViewDragItem
                   {
                       PrimaryTag = taxonomyNode,
                       SecondaryTags = secondaryTags
                                       .AsStringOption()
                                       .OrValue(Resources.TaxonomyViewOnDragInfoDefaultSecondaryTagsString),
                       TargetPeriod = _reportingSettingsService.GetPeriodReference(taxonomyNode.PeriodType, taxonomyNode.LabelType)
                   };
        }

        private static string GetDisplayLabel(BaseDomainMemberReference domainMemberRef, IRatDocument document, ApplicationTaxonomy taxonomy)
        {
            // Explicit members are labelled from the taxonomy, and typed members by the
            // DisplayName of the document's typed domain item found by its object id; any other
            // reference type throws.
            switch (domainMemberRef)
            {
                case ExplicitDomainMemberReference explicitDomainMemberRef:
                    return taxonomy.GetDomainMemberNodeDisplayLabelByName(explicitDomainMemberRef);

                case TypedDomainMemberReference typedDomainMemberReference:
                    return document.TypedDomainItems.Find(typedDomainMemberReference.TypedReferenceObjectId).DisplayName;

                default:
                    throw new ArgumentOutOfRangeException($"Unsupported '{domainMemberRef.GetType().Name}' domain member reference.");
            }
        }
    }
}
