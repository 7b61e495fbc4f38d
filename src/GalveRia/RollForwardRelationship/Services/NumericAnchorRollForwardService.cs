/*
 * Overwrites the values of numeric tag anchors with values taken from each anchor's linked
 * roll-forward data object. Anchors are first sorted into baskets by period, using the resolver's
 * PeriodBaskets, and then processed basket by basket in index order. For each anchor the value is
 * translated through the validation service and its sign is corrected. Its rounding adjustment is
 * rescaled to the anchor's scale and decimals, and its formatted display and XBRL values are
 * rebuilt from the updated data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Data;
using Data.Enums;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Validation;

namespace GalveRia.RollForwardRelationship.Services
{
    internal sealed class NumericAnchorRollForwardService : INumericAnchorRollForwardService
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IRollForwardRelationshipResolver _relationshipResolver;
        private readonly IValidationService _validationService;

        public NumericAnchorRollForwardService(
            ICurrentDocumentService currentDocumentService,
            IRollForwardRelationshipResolver relationshipResolver,
            IValidationService validationService)
        {
            _currentDocumentService = currentDocumentService;
            _relationshipResolver = relationshipResolver;
            _validationService = validationService;
        }

        public void RollForward(IReadOnlyList<ITagAnchor> tagAnchors)
        {
            var baskets = _relationshipResolver.GetPeriodBaskets();
            // One list per basket index, so anchors can be grouped by the basket of their period.
            var anchorBaskets = new List<ITagAnchor>[baskets.BasketCount];

            for (var i = 0; i < anchorBaskets.Length; i++)
            {
                anchorBaskets[i] = new List<ITagAnchor>();
            }

            foreach (var anchor in tagAnchors)
            {
                var periodId = anchor.Data.TaggingContext?.PeriodId;

                // Anchors without a tagging context or period id are skipped completely. They are
                // not reset and not reformatted.
                if (string.IsNullOrWhiteSpace(periodId))
                {
                    continue;
                }

                // A period id that is missing from the baskets throws KeyNotFoundException.
                anchorBaskets[baskets.GetBasketIndex(periodId)].Add(anchor);
            }

            // Baskets run from the lowest index to the highest. Inside a basket, anchors keep
            // their input order.
            foreach (var basket in anchorBaskets)
            {
                foreach (var tagAnchor in basket)
                {
                    var futureDataObject = TryGetFutureDataObject(tagAnchor);
                    var taxonomyId = GetTaxonomyId(tagAnchor);

                    if (futureDataObject is null)
                    {
                        // With no linked data object, the value is reset to "0" with no rounding
                        // adjustment.
                        tagAnchor.Data.Value = "0";
                        tagAnchor.Data.RoundingAdjustment = 0;
                    }
                    else
                    {
                        tagAnchor.Data.Value = GetTranslatedSourceValue(futureDataObject, tagAnchor, taxonomyId).ToString(CultureInfo.InvariantCulture);
                        tagAnchor.Data.RoundingAdjustment = GetTranslatedRoundingAdjustment(futureDataObject, tagAnchor, taxonomyId);
                    }

                    // Runs after Value and RoundingAdjustment are set, because the formatted
                    // strings are built from them.
                    UpdateFormattedValues(tagAnchor, taxonomyId);
                }
            }
        }

        private IGenericDataObject TryGetFutureDataObject(ITagAnchor tagAnchor)
        {
            // A blank RollForwardDO reference means there is no data object to roll from.
            if (string.IsNullOrWhiteSpace(tagAnchor.RollForwardDO))
            {
                return null;
            }

            return _currentDocumentService.CurrentDocument.GetTagAnchorData(tagAnchor.RollForwardDO);
        }

        private string GetTaxonomyId(ITagAnchor tagAnchor)
            => _currentDocumentService.CurrentDocument.XbrlTags.GetTags(tagAnchor.Tags).FirstOrDefault()?.TaxonomyId ?? string.Empty;

        private decimal GetTranslatedSourceValue(IGenericDataObject futureDataObject, ITagAnchor tagAnchor, string taxonomyId)
        {
            // Translates the future object's value using the anchor's own source scale and the
            // future object's sign setting.
            var value = Convert.ToDecimal(_validationService.GetTranslatedValue(futureDataObject, taxonomyId, tagAnchor.Data.SourceScale, futureDataObject.ReverseValueSignage, true, false));

            // When the two sign settings differ, the value is negated. For example, 120 becomes
            // -120 when only the anchor has reversed signage.
            if (tagAnchor.Data.ReverseValueSignage != futureDataObject.ReverseValueSignage)
            {
                value = -value;
            }

            return value;
        }

        private int GetTranslatedRoundingAdjustment(IGenericDataObject futureDataObject, ITagAnchor tagAnchor, string taxonomyId)
        {
            var roundingAdjustmentPower = GetRoundingAdjustmentPower(tagAnchor, futureDataObject);
            var roundingAdjustmentDelta = GetRoundingAdjustmentDelta(futureDataObject, tagAnchor, taxonomyId);
            // The adjustment is rescaled by 10^power, the delta is subtracted, and the result is
            // rounded with decimal.Round's default to-even rule. For example, an adjustment of 5
            // with power 2 and delta 0 gives 500. With power -1 it gives 0.5, which rounds to 0.
            return Convert.ToInt32(decimal.Round((((decimal)futureDataObject.RoundingAdjustment) * Convert.ToDecimal(Math.Pow(10.0, roundingAdjustmentPower))) - roundingAdjustmentDelta));
        }

        private static long GetRoundingAdjustmentPower(ITagAnchor tagAnchor, IGenericDataObject futureDataObject)
            => futureDataObject.DestinationScale.Value - tagAnchor.Data.DestinationScale.Value - futureDataObject.DisplayFormat.SignificantDecimals + tagAnchor.Data.DisplayFormat.SignificantDecimals;

        private decimal GetRoundingAdjustmentDelta(IGenericDataObject futureDataObject, ITagAnchor tagAnchor, string taxonomyId)
        {
            // When this power is zero or below, no delta is applied.
            var power = futureDataObject.SourceScale.Value + tagAnchor.Data.DisplayFormat.SignificantDecimals - tagAnchor.Data.DestinationScale.Value;

            if (power <= 0)
            {
                return 0;
            }

            var unscaledValue = Convert.ToDecimal(_validationService.TryParseInvariantValue(futureDataObject, taxonomyId));
            // Rounds to the future object's decimals with the to-even rule. For example, 12.345 at
            // 2 decimals gives 12.34.
            var roundedValue = decimal.Round(unscaledValue, (int)futureDataObject.DisplayFormat.SignificantDecimals);
            // Continuing the example, the remainder 0.005 times 10^3 gives a delta of 5.
            var scaledRoundingAdjustmentDelta = (unscaledValue - roundedValue) * Convert.ToDecimal(Math.Pow(10.0, power));

            if (futureDataObject.ReverseValueSignage)
            {
                scaledRoundingAdjustmentDelta = -scaledRoundingAdjustmentDelta;
            }

            return scaledRoundingAdjustmentDelta;
        }

        private void UpdateFormattedValues(ITagAnchor tagAnchor, string taxonomyId)
        {
            tagAnchor.Data.FormattedDisplayValue = GetFormattedValue(tagAnchor, taxonomyId, false);
            // Fills both the display string and the XBRL string, which differ only in the
            // isXbrlFormattedValue flag.
            tagAnchor.Data.FormattedXbrlValue = GetFormattedValue(tagAnchor, taxonomyId, true);
        }

        private string GetFormattedValue(ITagAnchor tagAnchor, string taxonomyId, bool isXbrlFormattedValue)
            => _validationService.GetFormattedValue(tagAnchor.Data, taxonomyId, isXbrlFormattedValue, string.Empty, false);
    }
}
