/*
 * Emits inline XBRL nonNumeric tags for text facts with no extra attributes. Only hidden tags get
 * content here: the raw Value is written inside its own span. Visible tags write nothing in
 * WriteValue.
 */
using DevExpress.XtraPrinting.Export.Web;
using Data;

namespace FormatProviders.Xbrl.Export.InlineXbrl.TagAnchorExporters
{
    internal sealed class TextTagAnchorExporter : TagAnchorExporter
    {
        public TextTagAnchorExporter(IInlineXbrlExportingContext context)
            : base(context) { }

        #region Base class members

        protected override string Name => "nonNumeric";

        #region Attributes

        protected override void WriteAttributes(IXbrlTag tag)
        {
            //do nothing
        }
        #endregion

        protected override void WriteValue(IGenericDataObject dataObject)
        {
            // Visible text tags write no value in this method.
            if (IsHiddenTag)
            {
                WriteHiddenTagValue(dataObject.Value);
            }
        }

        #endregion

        #region Methods

        private void WriteHiddenTagValue(string value)
        {
            // The hidden value sits in its own span, opened and closed around it.
            Writer.StartHtmlTag("span");
            Writer.WriteValue(value);
            Writer.EndHtmlTag();
        }

        #endregion
    }
}
