/*
 * Emits an inline XBRL nonNumeric tag for date values. It adds a format attribute from the data's
 * transformation rule unless the tag is overridden. The date text is written inside a span only
 * when the context is not the concrete InlineXbrlExportingContext; with that context, no span
 * value comes out at all.
 */
using Common.Extensions;
using DevExpress.XtraPrinting.Export.Web;
using Data;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using SuccincT.Options;

namespace FormatProviders.Xbrl.Export.InlineXbrl.TagAnchorExporters
{
    internal sealed class DateTagAnchorExporter : TagAnchorExporter
    {
        public DateTagAnchorExporter(IInlineXbrlExportingContext context)
            : base(context) { }

        #region Base class members

        protected override string Name => "nonNumeric";


        #region Content

        /// <summary>
        /// Returns None for the concrete context. Otherwise it returns FormattedDisplayValue, or
        /// the raw Value when the display text is null or whitespace.
        /// </summary>
        protected override Option<string> TryGetSpanValue(IGenericDataObject dataObject)
        {
            if (Context is InlineXbrlExportingContext)
            {
                return Option<string>.None();
            }
            return string.IsNullOrWhiteSpace(dataObject.FormattedDisplayValue) ? dataObject.Value : dataObject.FormattedDisplayValue;
        }

        #endregion

        #region Attributes

        protected override void WriteAttributes(IXbrlTag tag)
        {
            // Overridden tags get no format attribute at all.
            if (tag.IsOverridden)
            {
                return;
            }
            Writer.AddAttribute("format", tag.Data.XbrlExportFormat.TransformationRule.Name);
        }

        #endregion

        protected override void WriteValue(IGenericDataObject dataObject)
        {
            // Mirrors the context check in TryGetSpanValue, so no span is opened when no value
            // would be written.
            if (Context is InlineXbrlExportingContext)
            {
                return;
            }
            WriteSpanHtmlTag(Writer);
            WriteDateValue(dataObject);
        }

        protected override string GetValue(IXbrlTag tag)
        {
            return tag.Data.FormattedXbrlValue;
        }

        #endregion
        #region Methods

        private void WriteDateValue(IGenericDataObject dataObject)
        {
            // Writes only when the option has a value.
            TryGetSpanValue(dataObject).MatchExec(Writer.WriteValue);
        }

        #endregion
    }
}
