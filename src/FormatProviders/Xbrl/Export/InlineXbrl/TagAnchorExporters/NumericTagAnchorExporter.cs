/*
 * Emits nonFraction tags for numeric facts, with unitRef, decimals, scale, format and an optional
 * sign attribute. A prefix span holds "(" or "-" for negative values, and a matching ")" postfix
 * follows. When the raw value is "0" and the displayed text matches the value-to-zero rule's
 * regex, the rule's replacement text and rule name are used instead of the numeric value and
 * format. Negativity is computed once through the validation service and cached for the life of
 * the instance. The bracket flag set while writing the prefix decides the postfix.
 */
using Common.Extensions;
using DevExpress.XtraPrinting.Export.Web;
using FormatProviders.Xbrl.Contracts;
using Data;
using Data.Interfaces;
using FormatProviders.Xbrl.Export.InlineXbrl.Helpers;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;
using Services.Contracts;
using Services.Contracts.Validation;
using SuccincT.Options;
using EnsureThat;

namespace FormatProviders.Xbrl.Export.InlineXbrl.TagAnchorExporters
{
    internal sealed class NumericTagAnchorExporter : TagAnchorExporter
    {
        private readonly InlineXbrlExportSettings _settings;
        /// <summary>
        /// Wraps the same underlying writer so prefix spans can be closed in one call by
        /// EndAllHtmlTags in WritePostfix.
        /// </summary>
        private readonly HtmlFragmentWriter _prefixPostfixWriter;
        private readonly IValidationService _validationService;
        private readonly INonPositiveValuesDisplayingSettings _nonPositiveValuesDisplayingSettings;
        /// <summary>
        /// Null means not yet computed. Once set, it is reused by every later negativity check on
        /// this instance.
        /// </summary>
        private bool? _isNegativeValue;
        /// <summary>
        /// Set while writing the prefix when "(" was chosen, so WritePostfix knows to close it.
        /// </summary>
        private bool _isNegativeValueBracketOpen;

        public NumericTagAnchorExporter(IInlineXbrlExportingContext context, IValidationService validationService, INonPositiveValuesDisplayingSettings nonPositiveValuesDisplayingSettings)
            : base(context)
        {
            Ensure.That(validationService, nameof(validationService)).IsNotNull();
            _validationService = validationService;
            _nonPositiveValuesDisplayingSettings = nonPositiveValuesDisplayingSettings;
            _settings = context.Settings;
            _prefixPostfixWriter = new HtmlFragmentWriter(context.Writer);
        }

        #region Base class members

        protected override string Name => "nonFraction";

        #region Content

        protected override Option<string> TryGetSpanValue(IGenericDataObject dataObject)
        {
            // If the zero rule applies, the rule's ValueToUse is returned, or
            // FormattedDisplayValue when none is set; otherwise FormattedXbrlValue.
            return IsValueToZeroTransformationRuleApplicable(dataObject) 
                ? _settings.ValueToZeroTransformationRule.ValueToUse.OrValue(dataObject.FormattedDisplayValue) 
                : dataObject.FormattedXbrlValue;
        }

        #endregion

        #region Attributes

        protected override void WriteAttributes(IXbrlTag tag)
        {
            Writer.AddAttribute("unitRef", tag.UnitRef);
            Writer.AddAttribute("decimals", GetNumberOfDecimals(tag.Data));
            Writer.AddAttribute("scale", tag.Data.DestinationScale.Value.ToString());
            WriteFormatAttribute(tag.Data);
            // The sign attribute uses the XOR with the reversed convention. A negative value under
            // the reversed convention gets no sign, and a positive one gets "-".
            if (IsNegativeValue(tag))
            {
                Writer.AddAttribute("sign", "-");
            }
        }

        #endregion

        #region Prefix

        protected override void WritePrefix(IXbrlTag tag)
        {
            base.WritePrefix(tag);

            // Hidden tags still get the base prefix, but no span or sign character.
            if (tag.IsHidden)
            {
                return; //If no tag is generated due to the anchor being hidden, we don't add prefix or postfix either.
            }

            WriteSpanHtmlTag(_prefixPostfixWriter);

            // The visible sign character ignores the reversed convention, unlike the sign
            // attribute.
            if (IsNegativeValue(tag.Data, tag.TaxonomyId))
            {
                _prefixPostfixWriter.WriteValue(GetStartCharacterForNegativeValue());
            }
        }
        #endregion

        protected override void WriteValue(IGenericDataObject dataObject)
        {
            if (IsValueToZeroTransformationRuleApplicable(dataObject))
            {
                WriteZeroValue(dataObject);
            }
            else
            {
                WriteNumericValue(dataObject);
            }
        }

        #region Postfix

        protected override void WritePostfix()
        {
            base.WritePostfix();

            // The closing bracket is written only if the prefix opened one.
            if (_isNegativeValueBracketOpen)
            {
                WriteClosingBracketPostfix();
                
            }
            // Closes the prefix span and any other tags opened through the prefix writer.
            _prefixPostfixWriter.EndAllHtmlTags();
        }

        #endregion

        #endregion

        #region Methods

        private static string GetNumberOfDecimals(IGenericDataObject dataObject)
        {
            // Example: SignificantDecimals 2 and DestinationScale 3 give "-1".
            return (dataObject.DisplayFormat.SignificantDecimals - dataObject.DestinationScale.Value).ToString();
        }

        private void WriteFormatAttribute(IGenericDataObject dataObject)
        {
            if (IsValueToZeroTransformationRuleApplicable(dataObject))
            {
                WriteValueToZeroFormat();
            }
            else
            {
                WriteNumericFormat(dataObject);
            }
        }

        private bool IsNegativeValue(IXbrlTag tag)
        {
            return IsNegativeValue(tag.Data, tag.TaxonomyId) ^ tag.UseReversedSignageConvention;
        }

        private bool IsNegativeValue(IGenericDataObject data, string taxonomyId)
        {
            if (_isNegativeValue != null)
            {
                return _isNegativeValue.Value;
            }

            // The actual value is fetched once, and only its sign is kept.
            var actualValue = _validationService.GetXbrlActualValue(data, taxonomyId, false, true, false);
            _isNegativeValue = NegativeValueHelper.IsNegative(actualValue);
            return _isNegativeValue.Value;
        }

        private string GetStartCharacterForNegativeValue()
        {
            // Records the choice so WritePostfix can balance it. True gives "(", false gives "-".
            _isNegativeValueBracketOpen = _nonPositiveValuesDisplayingSettings.DisplayNegativeNumericItems;
            return _isNegativeValueBracketOpen ? "(" : "-";
        }

        private bool IsValueToZeroTransformationRuleApplicable(IGenericDataObject dataObject)
        {
            // Both conditions are required: the raw value must be exactly "0", and the display
            // text must match the rule's regex.
            return dataObject.Value == "0" && _settings.ValueToZeroTransformationRule.ValidValueRegex.IsMatch(dataObject.FormattedDisplayValue);
        }

        private void WriteZeroValue(IGenericDataObject dataObject)
        {
            var valueToUse = _settings.ValueToZeroTransformationRule.ValueToUse.OrValue(dataObject.FormattedDisplayValue);
            // Written with WriteRawValue, unlike numeric text, which goes through WriteValue.
            Writer.WriteRawValue(valueToUse);
        }

        private void WriteValueToZeroFormat()
        {
            Writer.AddAttribute("format", _settings.ValueToZeroTransformationRule.Name);
        }

        private void WriteNumericValue(IGenericDataObject dataObject)
        {
            // A null or empty XBRL value leaves the tag without content.
            if (string.IsNullOrEmpty(dataObject.FormattedXbrlValue))
            {
                return;
            }
            Writer.WriteValue(dataObject.FormattedXbrlValue);
        }

        private void WriteNumericFormat(IGenericDataObject dataObject)
        {
            Writer.AddAttribute("format", dataObject.XbrlExportFormat.TransformationRule.Name);
        }

        private void WriteClosingBracketPostfix()
        {
            // The closing bracket goes through the main Writer, while the opening one went through
            // the prefix writer.
            Writer.WriteValue(")");
        }
        
        #endregion
    }
}
