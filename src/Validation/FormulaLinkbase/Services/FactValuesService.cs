/*
 * Turns a fact id into a typed value for formula evaluation. The id finds the XBRL tag and,
 * through the tag's anchor reference, the tag anchor that holds the data; the tag's data type then
 * picks the conversion. Numeric and date facts with blank data yield one shared "()" fallback
 * value, and numeric values carry a threshold derived from the display precision. In DPM
 * (fixed-format) documents, numbers are truncated and text is trimmed.
 */
using System;
using System.Globalization;

using Common;
using Common.Extensions;
using Data;
using Data.Enums;
using Data.Extensions;
using Services.Contracts.Validation;
using Validation.FormulaLinkbase.Models;
using SuccincT.Functional;

namespace Validation.FormulaLinkbase.Services
{
    using Models = Validation.FormulaLinkbase.Models.Values;

    internal sealed class FactValuesService : IFactValuesService
    {
        /// <summary>
        /// Read once, when the type is first used, so later changes to the setting are not picked
        /// up.
        /// </summary>
        private static readonly int Decimals = CommonAppSettings.Current.MaxNoOfDecimalsInFixedFormatXbrlInstance;
        /// <summary>
        /// A single shared instance, returned for every blank numeric or date fact.
        /// </summary>
        private static readonly Models.FactValueBase EmptyFallbackValue = new Models.FallbackValue("()", false);

        private readonly IValidationService _validationService;

        public FactValuesService(IValidationService validationService)
        {
            _validationService = validationService;
        }

        public Models.FactValueBase GetFactValue(string factId, IRatDocument document)
        {
            var fact = FindFact(factId, document);

            switch (fact.Item2.DataType)
            {
                case DataType.Numeric:
                    return GetNumericFactValue(document, fact, factId);
                case DataType.Date:
                    return GetDateFactValue(fact, factId);
                case DataType.Boolean:
                    // Boolean facts that don't parse as true or false are kept as text instead of
                    // failing.
                    return !bool.TryParse(GetFactValue(fact), out var boolValue)
                        ? new Models.StringValue(GetFactValue(fact), factId)
                        : (Models.FactValueBase)new Models.BooleanValue(boolValue, factId);
                case DataType.Text:
                case DataType.Enumeration:
                case DataType.QName:
                    return new Models.StringValue(fact.Item1.Data.GetTrimmedValueIfFixedFormat(document.IsDPMDocument), factId);
                default:
                    throw new ArgumentOutOfRangeException($"Unknown xbrl fact '{fact.Item2.DataType}' type");
            }
        }

        public bool IsReportedFact(string factId, IRatDocument document)
        {
            return FindFact(factId, document).Into(HasValue);
        }

        private static (ITagAnchor Item1, IXbrlTag Item2) FindFact(
            string factId,
            IRatDocument document)
        {
            var tag = document.XbrlTags.Find(factId);
            
            // Item1 is the anchor found through the tag's AnchorRef, and Item2 is the tag itself.
            return (document.TagAnchors.Find(tag.AnchorRef), tag);
        }

        private Models.FactValueBase GetNumericFactValue(
            IRatDocument document,
            (ITagAnchor Item1, IXbrlTag Item2) fact,
            string factId)
        {
            // The validation service supplies the actual value, given the taxonomy id and the
            // tag's reversed-sign flag. A blank string counts as no value.
            var value = GetXbrlActualValue(fact);
            var isStringEmptyValue = value is string stringValue && string.IsNullOrWhiteSpace(stringValue);

            // A non-blank value becomes a decimal, which is truncated to Decimals places only in
            // DPM documents.
            return !isStringEmptyValue ? new Models.NumericValue(Convert.ToDecimal(value).Into(d => TruncateIfFixedFormat(d, document.IsDPMDocument)), factId, GetThreshold(fact.Item1)) : EmptyFallbackValue;
        }

        private IComparable GetXbrlActualValue((ITagAnchor Item1, IXbrlTag Item2) fact)
        {
            return _validationService.GetXbrlActualValue(fact.Item1.Data, fact.Item2.TaxonomyId, fact.Item2.UseReversedSignageConvention);
        }

        private static decimal TruncateIfFixedFormat(decimal value, bool isFixedFormatDocument)
        {
            return isFixedFormatDocument 
                ? value.Truncate(Decimals) 
                : value;
        }
        
        private static decimal GetThreshold(ITagAnchor anchor)
        {
            // The threshold is half of 10 raised to (DestinationScale minus SignificantDecimals).
            // For example, scale 3 with 0 decimals gives 1000 and a threshold of 500, and scale 0
            // with 2 decimals gives 0.01 and a threshold of 0.005.
            return 0.5m * GetDestinationScaleBase(anchor.Data);
        }

        private static decimal GetDestinationScaleBase(IGenericDataObject data)
        {
            return Convert.ToDecimal(Math.Pow(10, (double)(data.DestinationScale.Value - data.DisplayFormat.SignificantDecimals)));
        }
        
        private static Models.FactValueBase GetDateFactValue((ITagAnchor Item1, IXbrlTag Item2) fact, string factId)
        {
            // Parsing uses the invariant culture, so the accepted date format does not depend on
            // the machine's locale.
            return !string.IsNullOrWhiteSpace(fact.Item1.Data.Value) ? new Models.DateValue(DateTime.Parse(fact.Item1.Data.Value, CultureInfo.InvariantCulture), factId) : EmptyFallbackValue;
        }

        private static string GetFactValue((ITagAnchor Item1, IXbrlTag Item2) fact)
        {
            // An overridden tag's own data wins. Otherwise the formatted XBRL value is used when
            // it is present, and the anchor's raw value when it is not.
            return !fact.Item2.IsOverridden 
                ? string.IsNullOrEmpty(fact.Item1.Data.FormattedXbrlValue) ? fact.Item1.Data.Value : fact.Item1.Data.FormattedXbrlValue 
                : fact.Item2.Data.Value;
        }

        private static bool HasValue((ITagAnchor Item1, IXbrlTag Item2) fact)
        {
            // A fact counts as reported when the chosen string is not null or empty, so a value of
            // only whitespace still counts.
            return !string.IsNullOrEmpty(GetFactValue(fact));
        }
    }
}
