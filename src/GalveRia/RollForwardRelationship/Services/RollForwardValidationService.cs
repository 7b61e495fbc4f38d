/*
 * Checks tag anchors' roll-forward links and splits them into warnings and anchors that may take
 * part in roll-forward, clearing links that cannot apply. Period eligibility comes from the
 * resolver's period baskets, a link target is looked up in the current document, and warning
 * messages carry the anchor's full segment name and display position from the segment and position
 * services.
 */
using Data;
using Data.DocumentSegments;
using Data.Enums;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.CommandsAndQueries;
using GalveRia.RollForwardRelationship.Data;
using Services.CalculationAdaptor;
using GalveRia.Properties;
using Services.ReportVariables;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Tagging;
using Services.Contracts.Validation;
using System;
using System.Collections.Generic;
using Common.ServiceInfrastructure;

namespace GalveRia.RollForwardRelationship.Services
{
    internal sealed class RollForwardValidationService : IRollForwardValidationService
    {
        private readonly IRollForwardRelationshipResolver _relationshipResolver;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IAnchorPositionService _anchorPositionService;
        private readonly IRaSegmentHierarchyService _segmentHierarchyService;
        private readonly IValidationService _validationService;

        public RollForwardValidationService(
            IRollForwardRelationshipResolver relationshipResolver,
            ICurrentDocumentService currentDocumentService,
            IAnchorPositionService anchorPositionService,
            IRaSegmentHierarchyService segmentHierarchyService,
            IValidationService validationService)
        {
            _relationshipResolver = relationshipResolver;
            _currentDocumentService = currentDocumentService;
            _anchorPositionService = anchorPositionService;
            _segmentHierarchyService = segmentHierarchyService;
            _validationService = validationService;
        }

        /// <summary>
        /// Returns warnings first and compatible anchors second. It mutates the anchors: some lose
        /// their RollForwardDO as a side effect of validation.
        /// </summary>
        public (IReadOnlyList<MessageItem>, IReadOnlyList<ITagAnchor>) Validate(IReadOnlyCollection<ITagAnchor> tagAnchors)
        {
            var compatible = new List<ITagAnchor>();
            var incompatible = new List<MessageItem>();
            var baskets = _relationshipResolver.GetPeriodBaskets();
            foreach (var tagAnchor in tagAnchors)
            {
                // Calculation and report-variable anchors and non-numeric ones have their link
                // cleared and appear in neither list, so they are silently dropped.
                if (HasIncompatibleAdaptor(tagAnchor) || HasIncompatibleType(tagAnchor))
                {
                    tagAnchor.RollForwardDO = null;
                    continue;
                }
                // An anchor in a period that is not rolled forward loses its link but still counts
                // as compatible.
                if (HasIncompatiblePeriod(baskets, tagAnchor))
                {
                    tagAnchor.RollForwardDO = null;
                    compatible.Add(tagAnchor);
                    continue;
                }
                // An anchor with no link is valid as it is.
                if (string.IsNullOrEmpty(tagAnchor.RollForwardDO))
                {
                    compatible.Add(tagAnchor);
                    continue;
                }
                // A link to an anchor missing from the document yields a warning; the stale
                // RollForwardDO is kept and the anchor is left out of the compatible list.
                var rollForwardTargetAnchor = _currentDocumentService.CurrentDocument.TagAnchors.TryFind(tagAnchor.RollForwardDO);
                if (rollForwardTargetAnchor == null)
                {
                    incompatible.Add(CreateMessage(tagAnchor, Resources.RollForwardNotExistError));
                    continue;
                }
                // Same unit rule as the resolver: a mismatch is reported only when both anchors
                // have a unit.
                if (HasUnit(tagAnchor) && HasUnit(rollForwardTargetAnchor) && GetUnit(tagAnchor) != GetUnit(rollForwardTargetAnchor))
                {
                    incompatible.Add(CreateMessage(tagAnchor, Resources.RollForwardWrongUnitMessage));
                    continue;
                }
                compatible.Add(tagAnchor);
            }
            return (incompatible, compatible);
        }

        private static bool HasIncompatibleAdaptor(ITagAnchor tagAnchor)
        {
            return
                tagAnchor.Data.AdaptorType == CalculationDataAdaptor.Info.TypeName ||
                tagAnchor.Data.AdaptorType == ReportVariableDataAdaptor.Info.TypeName;
        }

        private bool HasIncompatibleType(ITagAnchor tagAnchor)
        {
            // Unlike the hierarchy service, the data type is asked for without a taxonomy id.
            return _validationService.GetTagDataType(tagAnchor.Data.Type) != DataType.Numeric;
        }

        private static bool HasIncompatiblePeriod(PeriodBaskets baskets, ITagAnchor tagAnchor)
        {
            return !baskets.IsRollRollForwardedPeriod(tagAnchor.Data.TaggingContext.PeriodId);
        }

        /// <summary>
        /// Builds a RollForward-category warning stamped with local time, locating the anchor by
        /// its full segment path and display position in the current document.
        /// </summary>
        private MessageItem CreateMessage(ITagAnchor tagAnchor, string text)
        {
            return new MessageItem
            {
                Category = MessageCategoryType.RollForward,
                Date = DateTime.Now,
                Message = text,
                Status = MessageItemStatusEnum.Warning,
                FullSegmentName = GetFullSegmentName(_currentDocumentService.CurrentDocument, tagAnchor),
                Position = _anchorPositionService.GetAnchorPositionDisplayString(_currentDocumentService.CurrentDocument, tagAnchor)
            };
        }

        private string GetFullSegmentName(IRatDocument document, ITagAnchor tagAnchor)
        {
            return _segmentHierarchyService.Execute(new GetSegmentItemFullNameQuery(document.Id, tagAnchor.DocumentSegmentId));
        }

        private static bool HasUnit(ITagAnchor tagAnchor)
        {
            return !string.IsNullOrEmpty(GetUnit(tagAnchor));
        }

        private static string GetUnit(ITagAnchor tagAnchor)
        {
            return tagAnchor.Data.TaggingContext.UnitId;
        }
    }
}
